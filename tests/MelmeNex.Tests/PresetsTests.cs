/*
 * Checks how Presets picks, filters and saves presets and how a single Preset keeps its user lists
 * and copies its fields. Each test builds its own Presets from presets made by Make, so no state
 * is shared between tests. The last test writes real files into a random temp folder and deletes
 * that folder when it ends.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using MelmeNex;
using Xunit;

namespace MelmeNex.Tests
{
    public class PresetsTests
    {
        /// <summary>
        /// Fills only the four fields the lookups filter on: name, level, owner and type. The type
        /// defaults to SCAN_PRESET, so most calls build scan presets.
        /// </summary>
        static Preset Make(string name, PresetLevel level, string user = null, PresetType type = PresetType.SCAN_PRESET)
        {
            return new Preset { PresetName = name, level = level, userName = user, type = type };
        }

        [Fact]
        public void GetPreset_SharedPresetWinsOverUserPresetOfTheSameName()
        {
            Presets presets = new Presets();
            Preset mine = Make("A", PresetLevel.USER_PRESET, "bob");
            Preset shared = Make("A", PresetLevel.GLOBAL_PRESET);
            // Bob's own preset comes first in the list, so the shared one being returned shows
            // that it is preferred, not just found first.
            presets.PresetsList.AddRange(new[] { mine, shared });
            User bob = new User { name = "bob" };

            Assert.Same(shared, presets.GetPreset("A", bob, PresetType.SCAN_PRESET));
            // Once the shared preset is gone, bob gets his own "A", but eve gets null because the
            // only "A" left belongs to bob.
            presets.PresetsList.Remove(shared);
            Assert.Same(mine, presets.GetPreset("A", bob, PresetType.SCAN_PRESET));
            Assert.Null(presets.GetPreset("A", new User { name = "eve" }, PresetType.SCAN_PRESET));
        }

        [Fact]
        public void GetPresetsDisplay_EmptiesTheListHidesUndisplayedAndKeepsOnlyOwnUserPresets()
        {
            Presets presets = new Presets();
            Preset factory = Make("F", PresetLevel.FACTORY_PRESET);
            Preset hidden = Make("H", PresetLevel.GLOBAL_PRESET);
            hidden.presetDisplayed = false;
            Preset mine = Make("M", PresetLevel.USER_PRESET, "bob");
            // Of these five, only F and M should reach bob's list: H is not displayed, O belongs
            // to eve, and C is a copy preset.
            presets.PresetsList.AddRange(new[] { factory, hidden, mine, Make("O", PresetLevel.USER_PRESET, "eve"),
                                                 Make("C", PresetLevel.FACTORY_PRESET, null, PresetType.COPY_PRESET) });
            // The list starts with a stale entry, so the first assertion also shows that
            // GetPresetsDisplay empties the list before filling it.
            List<Preset> list = new List<Preset> { Make("old", PresetLevel.FACTORY_PRESET) };

            presets.GetPresetsDisplay(list, PresetType.SCAN_PRESET, "bob");
            Assert.Equal(new[] { factory, mine }, list);

            // With no user name, every user preset is dropped, bob's included, and only the
            // factory preset remains.
            presets.GetPresetsDisplay(list, PresetType.SCAN_PRESET, null);
            Assert.Equal(new[] { factory }, list);
        }

        [Fact]
        public void GetPresetAdmin_FindsByNameAndTypeWhateverTheOwner()
        {
            Presets presets = new Presets();
            presets.PresetsList.Add(Make("A", PresetLevel.FACTORY_PRESET, null, PresetType.COPY_PRESET));
            Preset scan = Make("A", PresetLevel.USER_PRESET, "eve");
            presets.PresetsList.Add(scan);

            // The copy preset named "A" is skipped because its type differs; eve's scan preset is
            // returned even though no user is passed.
            Assert.Same(scan, presets.GetPresetAdmin("A", PresetType.SCAN_PRESET));
            Assert.Null(presets.GetPresetAdmin("B", PresetType.SCAN_PRESET));
        }

        [Fact]
        public void OnDefaultScanFolderChanged_SetsTheFolderOfEveryPreset()
        {
            Presets presets = new Presets();
            presets.PresetsList.Add(Make("A", PresetLevel.FACTORY_PRESET, null, PresetType.COPY_PRESET));
            presets.PresetsList.Add(Make("B", PresetLevel.USER_PRESET, "bob"));

            // The new folder is applied to the copy preset and to bob's user preset alike, as the
            // assertion covers both.
            presets.OnDefaultScanFolderChanged(@"D:\MFP\Scans");

            Assert.All(presets.PresetsList, p => Assert.Equal(@"D:\MFP\Scans", p.scanFolder));
        }

        [Fact]
        public void DisplayOffList_HoldsEachNameOnce()
        {
            Preset preset = new Preset();
            preset.AddToDisplayOFFList("bob");
            // Adding bob a second time leaves one entry, and removing "nobody" below leaves the
            // list unchanged.
            preset.AddToDisplayOFFList("bob");
            preset.AddToDisplayOFFList("eve");
            Assert.Equal(new[] { "bob", "eve" }, preset.displayOffUserList);

            preset.RemoveFromOFFList("bob");
            preset.RemoveFromOFFList("nobody");
            Assert.Equal(new[] { "eve" }, preset.displayOffUserList);
        }

        [Fact]
        public void CopyConstructor_KeepsDisplayFavouriteFolderAndImageSettings()
        {
            Preset source = new Preset
            {
                presetDisplayed = false, isFavorite = true, isFavoritePowerUser = true, folderIsTemporary = true,
                scanBrightness = 8, scanGamma = 2.2, embedOutputProfile = true, inputIccProfile = "scanner.icc",
            };

            Preset copy = new Preset(source);

            Assert.False(copy.presetDisplayed);
            Assert.True(copy.isFavorite && copy.isFavoritePowerUser && copy.folderIsTemporary && copy.embedOutputProfile);
            Assert.Equal(8, copy.scanBrightness);
            Assert.Equal(2.2, copy.scanGamma);
            Assert.Equal("scanner.icc", copy.inputIccProfile);
        }

        [Fact]
        public void SaveUserListForFactoryPreset_EmptiedListsReplaceTheOldFiles()
        {
            // A random folder name keeps runs apart; the folder and everything in it is deleted at
            // the end.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            Preset preset = Make("F", PresetLevel.FACTORY_PRESET);
            preset.AddToDisplayOFFList("bob");
            preset.favouriteList.Add("eve");
            Presets presets = new Presets();
            // The first save writes non-empty lists; the second, after both lists are emptied,
            // must overwrite those files with empty lists.
            presets.SaveUserListForFactoryPreset(preset, folder);

            preset.RemoveFromOFFList("bob");
            preset.favouriteList.Clear();
            presets.SaveUserListForFactoryPreset(preset, folder);

            XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
            foreach (string ending in new[] { ".off", ".ufav" })
            {
                // Each file is named from preset name, an underscore and the type name, then .off
                // or .ufav, and holds an XML-serialized List<string>.
                using (FileStream fs = File.OpenRead(Path.Combine(folder, "F_SCAN_PRESET" + ending)))
                {
                    Assert.Empty((List<string>)serializer.Deserialize(fs));
                }
            }
            Directory.Delete(folder, true);
        }
    }
}
