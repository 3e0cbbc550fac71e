/*
 * Keeps scan and print presets and the per-user state attached to them. Each Preset carries one
 * preset's settings together with its level, type, owner name and display and favourite flags, and
 * Presets holds them all in one list and answers queries that filter by type, by level and by the
 * asking user. Factory and global presets are offered to everyone, while user presets go only to
 * the user whose name matches their userName. The hidden-user list of a preset, and for factory
 * presets also the displayed flag, favourite flag and favourites list, are kept beside the presets
 * as small XML files named from the preset name and type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Xml.Serialization;
using System.Windows.Automation.Text;
using MFPAdminInterface;
using System.Runtime.InteropServices;

namespace MelmeNex
{
    /// <summary>
    /// A plain set of public fields with defaults. Lookups identify a preset by PresetName together
    /// with type, and its level decides who may see it.
    /// </summary>
    public class Preset
    {
        public string version = "V7";
        public string PresetName;
        public PresetLevel level;
        public PresetType type;
        public string userName;

        public bool presetDisplayed = true;
        public bool isFavorite;
        public bool isFavoritePowerUser;
        /// <summary>
        /// User names for whom this preset is switched off. AddToDisplayOFFList keeps it free of
        /// duplicates, and the copy constructor copies its entries into a separate list.
        /// </summary>
        public List<string> displayOffUserList = new List<string>();
        /// <summary>
        /// User names kept with the preset as favourites. For factory presets it is saved to and
        /// loaded from the .ufav file.
        /// </summary>
        public List<string> favouriteList = new List<string>();


        //user settings
        public PAPER_SIZE_REF paperSize;
        public QUALITY_SETTING defaultQuality = QUALITY_SETTING.QUALITY_STANDARD;
        public int longScanJpqQuality = 40;
        public bool folderIsTemporary;
        public bool folderIsNetwork;
        public string scanFolder;
        public int scanBrightness = 5;
        public double scanGamma = 1.7;
        public bool scanTimeStampOn;
        public string scanFilenamePrefix;
        public InternalFileType scanFileType;
        /// <summary>
        /// Declared without an access modifier, so it is private to Preset. Within this class only
        /// the copy constructor touches it.
        /// </summary>
        scanToType scanTo;
        public bool scanToCloud;
        public bool scanToEmail;

        public int noOfCopies = 1;
        public double printScale = 100.0;
        public bool fineDetail;
        public int fineDetailLevel = 1;
        public bool autoCrop = true;
        public ColourMode colourMode;
        public bool embedOutputProfile;
        public string inputIccProfile = "";
        public RENDERING_INTENT renderingIntent;
        public bool paperWhiteAuto = false;
        public byte paperWhite = 255;
        public double paperWhiteGain = 1.0;
        public byte iccBlackPt;
        public MonoMode monoMode;
        public byte monoThreshold = 126;
        public IVEC_PRINT_COLOUR_MODE ivecColourMode = IVEC_PRINT_COLOUR_MODE.IVEC_CM_COLOUR;
        public IVEC_PRINT_PURPOSE ivecPrintPurpose = IVEC_PRINT_PURPOSE.IVEC_PP_PHOTO;
        public int adaptiveThresholdLevel;
        public bool greyBalance;
        public bool printAutoRotate;
        public PrintJustification printJustify;
        public bool printFitToRoll;
        public int filterBlackPoint;
        public int filterWhitePoint = 255;
        public int filterBrightness;
        public int filterContrast;
        public float filterGamma = 1.0f;
        public float RedShift = 1f;
        public float BlueShift = 1f;
        public float GreenShift = 1f;
        public bool imageInvert;

        public bool useAbsoluteThresholdWBPoint = false;

        public double sharpenIntensity;
        public double sharpenRadius;
        public int sharpenThreshold;

        public bool specialBluePrintFilterEnabled;
        public byte bluePrintFilterReferenceR = 200;
        public byte bluePrintFilterReferenceG = 150;
        public byte bluePrintFilterReferenceB = 100;
        public byte bluePrintTolerance = 50;
        public byte bluePrintBlueThreshold = 170;


        public byte smoothAmount;
        public byte smoothRadius;


        public Preset()
        {

        }

        /// <summary>
        /// Adds the name only when it is not already present, so repeated calls leave one entry.
        /// The check uses default string equality, so names that differ only in case are kept as
        /// separate entries.
        /// </summary>
        public void AddToDisplayOFFList(string thisusername)
        {
            if (!displayOffUserList.Contains(thisusername))
                displayOffUserList.Add(thisusername);
        }

        /// <summary>
        /// Removes the name if it is present and ignores absent names. List.Remove takes out only
        /// the first occurrence, which is the only one when entries came through
        /// AddToDisplayOFFList.
        /// </summary>
        public void RemoveFromOFFList(string thisusername)
        {
            if (displayOffUserList.Contains(thisusername))
                displayOffUserList.Remove(thisusername);
        }


        /// <summary>
        /// Builds an independent copy of another preset. Value fields and strings are assigned
        /// directly. The two name lists are filled entry by entry into this instance's own lists,
        /// so adding to or removing from the copy's lists leaves the source unchanged.
        /// </summary>
        public Preset(Preset copyFrom)
        {
            this.folderIsNetwork = copyFrom.folderIsNetwork;

            this.version = copyFrom.version;
            this.PresetName = copyFrom.PresetName;
            this.level = copyFrom.level;
            this.type = copyFrom.type;
            this.userName = copyFrom.userName;

            this.colourMode = copyFrom.colourMode;

            this.paperSize = copyFrom.paperSize;

            this.defaultQuality = copyFrom.defaultQuality;
            this.longScanJpqQuality = copyFrom.longScanJpqQuality;

            this.scanFolder = copyFrom.scanFolder;
            this.scanTimeStampOn = copyFrom.scanTimeStampOn;
            this.scanFilenamePrefix = copyFrom.scanFilenamePrefix;
            this.scanFileType = copyFrom.scanFileType;

            this.scanTo = copyFrom.scanTo;

            this.printAutoRotate = copyFrom.printAutoRotate;
            this.printFitToRoll = copyFrom.printFitToRoll;
            this.printJustify = copyFrom.printJustify;

            this.ivecColourMode = copyFrom.ivecColourMode;
            this.ivecPrintPurpose = copyFrom.ivecPrintPurpose;
            this.renderingIntent = copyFrom.renderingIntent;
            this.useAbsoluteThresholdWBPoint = copyFrom.useAbsoluteThresholdWBPoint;
            this.paperWhiteAuto = copyFrom.paperWhiteAuto;
            this.paperWhite = copyFrom.paperWhite;
            this.paperWhiteGain = copyFrom.paperWhiteGain;
            this.iccBlackPt = copyFrom.iccBlackPt;

            this.scanToCloud = copyFrom.scanToCloud;
            this.scanToEmail = copyFrom.scanToEmail;

            this.presetDisplayed = copyFrom.presetDisplayed;
            this.isFavorite = copyFrom.isFavorite;
            this.isFavoritePowerUser = copyFrom.isFavoritePowerUser;
            this.folderIsTemporary = copyFrom.folderIsTemporary;
            this.scanBrightness = copyFrom.scanBrightness;
            this.scanGamma = copyFrom.scanGamma;
            this.embedOutputProfile = copyFrom.embedOutputProfile;
            this.inputIccProfile = copyFrom.inputIccProfile;

            if (copyFrom.displayOffUserList.Count > 0)
            {
                for (int i = 0; i < copyFrom.displayOffUserList.Count(); i++)
                {
                    this.displayOffUserList.Add(copyFrom.displayOffUserList[i]);
                }

            }

            if (copyFrom.favouriteList.Count > 0)
            {
                for (int i = 0; i < copyFrom.favouriteList.Count(); i++)
                {
                    this.favouriteList.Add(copyFrom.favouriteList[i]);
                }

            }


            this.noOfCopies = copyFrom.noOfCopies;
            this.printScale = copyFrom.printScale;
            this.fineDetail = copyFrom.fineDetail;
            this.fineDetailLevel = copyFrom.fineDetailLevel;

            this.greyBalance = copyFrom.greyBalance;

            this.autoCrop = copyFrom.autoCrop;


            this.scanTimeStampOn = copyFrom.scanTimeStampOn;

            this.filterBlackPoint = copyFrom.filterBlackPoint;
            this.filterWhitePoint = copyFrom.filterWhitePoint;
            this.filterBrightness = copyFrom.filterBrightness;
            this.filterContrast = copyFrom.filterContrast;
            this.filterGamma = copyFrom.filterGamma;

            this.RedShift = copyFrom.RedShift;
            this.BlueShift = copyFrom.BlueShift;
            this.GreenShift = copyFrom.GreenShift;

            this.imageInvert = copyFrom.imageInvert;

            this.monoMode = copyFrom.monoMode;
            this.monoThreshold = copyFrom.monoThreshold;
  
            this.adaptiveThresholdLevel = copyFrom.adaptiveThresholdLevel;

            this.specialBluePrintFilterEnabled = copyFrom.specialBluePrintFilterEnabled;
            this.bluePrintFilterReferenceR = copyFrom.bluePrintFilterReferenceR;
            this.bluePrintFilterReferenceG = copyFrom.bluePrintFilterReferenceG;
            this.bluePrintFilterReferenceB = copyFrom.bluePrintFilterReferenceB;
            this.bluePrintTolerance = copyFrom.bluePrintTolerance;
            this.bluePrintBlueThreshold = copyFrom.bluePrintBlueThreshold;

            this.sharpenIntensity = copyFrom.sharpenIntensity;
            this.sharpenRadius = copyFrom.sharpenRadius;
            this.sharpenThreshold = copyFrom.sharpenThreshold;

            this.smoothAmount = copyFrom.smoothAmount;
            this.smoothRadius = copyFrom.smoothRadius;
          

        }





    }

    /// <summary>
    /// Owns the full list of presets of every type and level. The query methods hand out references
    /// to the stored Preset objects rather than copies, so a caller that changes a returned preset
    /// changes the stored one.
    /// </summary>
    public class Presets
    {
        public List<Preset> PresetsList = new List<Preset>();
        public Presets()
        {

        }

        /// <summary>
        /// Appends every preset of the given type that the user may use, without clearing the list
        /// first. Factory and global presets are always added; presets of any other level are added
        /// only when their userName exactly equals user.name. The order follows PresetsList.
        /// </summary>
        public void GetPresets(List<Preset> list, User user, PresetType type)
        {
            for (int i = 0; i < PresetsList.Count; i++)
            {
                if (PresetsList[i].type == type)
                {
                    if ((PresetsList[i].level == PresetLevel.FACTORY_PRESET) || (PresetsList[i].level == PresetLevel.GLOBAL_PRESET))
                        list.Add(PresetsList[i]);
                    else if (user.name == PresetsList[i].userName)
                        list.Add(PresetsList[i]);
                }
            }
        }

        /// <summary>
        /// Finds a preset by exact name and type, regardless of level or owner. Returns the first
        /// match in list order, or null when nothing matches.
        /// </summary>
        public Preset GetPresetAdmin(string name, PresetType type)
        {
            Preset ret = null;
            for (int i = 0; i < PresetsList.Count; i++)
            {
                if (PresetsList[i].type == type)
                {
                    if (name == PresetsList[i].PresetName)
                    {
                        ret = PresetsList[i];
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Looks up a preset by name and type as the given user sees it. A factory or global match
        /// ends the search at once, while a matching user preset is only remembered and the loop
        /// goes on. Example: with [bob's user preset "X", global "X"] and user bob, ret first
        /// becomes the user preset, then the global one is found and returned. With only user
        /// presets matching, the last one wins, and with no match the result is null.
        /// </summary>
        public Preset GetPreset(string name, User user, PresetType type)
        {
            Preset ret = null;
            for (int i = 0; i < PresetsList.Count; i++)
            {
                if (PresetsList[i].type == type)
                {
                    if ((PresetsList[i].level == PresetLevel.FACTORY_PRESET) || (PresetsList[i].level == PresetLevel.GLOBAL_PRESET))
                    {
                        if (name == PresetsList[i].PresetName)
                        {
                            ret = PresetsList[i];
                            break;
                        }
                    }
                    // There is no break here, so a later preset of the same name replaces this
                    // result, whether it is factory, global or another user preset.
                    if ((PresetsList[i].level == PresetLevel.USER_PRESET) && (user.name == PresetsList[i].userName) && (name == PresetsList[i].PresetName))
                        ret = PresetsList[i];
                }
            }
            return ret;
        }

        /// <summary>
        /// Appends every preset of the given type, whatever its level, owner or displayed flag.
        /// </summary>
        public void GetPresetsAdmin(List<Preset> list, PresetType presetType)
        {
            for (int i = 0; i < PresetsList.Count; i++)
            {
                if (presetType == PresetsList[i].type)
                        list.Add(PresetsList[i]);
            }
        }

        /// <summary>
        /// Refills the list with the presets of the given type that should be shown for a user
        /// name. The caller's list is emptied first, so afterwards it holds only the results of
        /// this call.
        /// </summary>
        public void GetPresetsDisplay(List<Preset> list, PresetType presetType, string username)
        {
            if(list.Count>0)
            {
                list.RemoveRange(0, list.Count);
            }


            for (int i = 0; i < PresetsList.Count; i++)
            {

                if (presetType == PresetsList[i].type)
                {
                    switch (PresetsList[i].level)
                    {

                        case PresetLevel.FACTORY_PRESET:
                        case PresetLevel.GLOBAL_PRESET:
                            // Factory and global presets are left out when presetDisplayed is
                            // false. The displayOffUserList is not consulted here.
                            if(PresetsList[i].presetDisplayed)
                                list.Add(PresetsList[i]);
                            break;

                        case PresetLevel.USER_PRESET:
                            // User presets are listed only for their owner, whatever their
                            // presetDisplayed value. A null username yields no user presets.
                            if ((username != null) && (username == PresetsList[i].userName))
                                list.Add(PresetsList[i]);
                            break;

                        // Presets of any other level are skipped.
                        default:

                            break;


                    }
                }
            }
        }

        /// <summary>
        /// Sets the same scan folder on every preset, of every type and level, user presets
        /// included.
        /// </summary>
        public void OnDefaultScanFolderChanged(string folder)
        {
            for (int i = 0; i < PresetsList.Count; i++)
            {
                PresetsList[i].scanFolder = folder;
            }
        }

        /// <summary>
        /// Restores the stored per-user state of a preset from XML files in folder. The .off file
        /// supplies displayOffUserList for a preset of any level. The .fac, .fav and .ufav files
        /// supply presetDisplayed, isFavorite and favouriteList, and are read only for factory
        /// presets. Each file is read in its own try block, so a missing or unreadable file leaves
        /// that field at its current value and does not stop the other reads.
        /// </summary>
        void LoadUserListForFactoryPreset(Preset preset, string folder)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
            // The file name is built from the preset name, an underscore, the enum name of the
            // type and the extension. Two presets with the same name and type therefore share one
            // file.
            string filename = Path.Combine(folder, preset.PresetName + "_" + preset.type.ToString() + ".off");
            try
            {
                using (FileStream fs = File.Open(filename, System.IO.FileMode.Open))
                {
                    preset.displayOffUserList = (List<string>)serializer.Deserialize(fs);
                }
            }
            catch { }
            // A new serializer is needed because the next two files each hold a single bool, not a
            // list of strings.
            serializer = new XmlSerializer(typeof(bool));
            if (preset.level == PresetLevel.FACTORY_PRESET)
            {
                filename = Path.Combine(folder, folder, preset.PresetName + "_" + preset.type.ToString() + ".fac");
                try
                {
                    using (FileStream fs = File.Open(filename, System.IO.FileMode.Open))
                    {
                        preset.presetDisplayed = (bool)serializer.Deserialize(fs);
                    }
                }
                catch { }
            }
            serializer = new XmlSerializer(typeof(bool));
            if (preset.level == PresetLevel.FACTORY_PRESET)
            {
                filename = Path.Combine(folder, folder, preset.PresetName + "_" + preset.type.ToString() + ".fav");
                try
                {
                    using (FileStream fs = File.Open(filename, System.IO.FileMode.Open))
                    {
                        preset.isFavorite = (bool)serializer.Deserialize(fs);
                    }
                }
                catch { }
            }

            // Switches back to a list-of-strings serializer for the favourites file.
            serializer = new XmlSerializer(typeof(List<string>));
            if (preset.level == PresetLevel.FACTORY_PRESET)
            {
                filename = Path.Combine(folder, folder, preset.PresetName + "_" + preset.type.ToString() + ".ufav");
                try
                {
                    using (FileStream fs = File.Open(filename, System.IO.FileMode.Open))
                    {
                        preset.favouriteList = (List<string>)serializer.Deserialize(fs);
                    }
                }
                catch { }
            }


        }

        /// <summary>
        /// Writes the same per-user state that LoadUserListForFactoryPreset reads. FileMode.Create
        /// overwrites any existing file from the start. The .off file is written for every level,
        /// and the other three only for factory presets. Write failures are caught one file at a
        /// time, so one failed file does not stop the rest and the caller receives no error.
        /// </summary>
        public void SaveUserListForFactoryPreset(Preset preset, string folder)
        {
            string filename = Path.Combine(folder, folder, preset.PresetName + "_" + preset.type.ToString() + ".off");
            XmlSerializer serializer = new XmlSerializer(typeof(List<string>));
            // An empty hidden-user list is written too, so no old names come back on the next load.
            try
            {
                using (FileStream fs = File.Open(filename, System.IO.FileMode.Create))
                {
                    serializer.Serialize(fs, preset.displayOffUserList);
                    fs.Flush();
                }
            }
            catch { }
            // These are single-bool files: the displayed flag goes to .fac and the favourite flag
            // to .fav.
            serializer = new XmlSerializer(typeof(bool));
            if (preset.level == PresetLevel.FACTORY_PRESET)
            {
                filename = Path.Combine(folder, folder, preset.PresetName + "_" + preset.type.ToString() + ".fac");
                try
                {
                    using (FileStream fs = File.Open(filename, System.IO.FileMode.Create))
                    {
                        serializer.Serialize(fs, preset.presetDisplayed);
                        fs.Flush();
                    }
                }
                catch { }
            }
            serializer = new XmlSerializer(typeof(bool));
            if (preset.level == PresetLevel.FACTORY_PRESET)
            {
                filename = Path.Combine(folder, folder, preset.PresetName + "_" + preset.type.ToString() + ".fav");
                try
                {
                    using (FileStream fs = File.Open(filename, System.IO.FileMode.Create))
                    {
                        serializer.Serialize(fs, preset.isFavorite);
                        fs.Flush();
                    }
                }
                catch { }
            }

            serializer = new XmlSerializer(typeof(List<string>));
            // An empty favourites list is written likewise.
            if (preset.level == PresetLevel.FACTORY_PRESET)
            {
                filename = Path.Combine(folder, folder, preset.PresetName + "_" + preset.type.ToString() + ".ufav");
                try
                {
                    using (FileStream fs = File.Open(filename, System.IO.FileMode.Create))
                    {
                        serializer.Serialize(fs, preset.favouriteList);
                        fs.Flush();
                    }
                }
                catch { }
            }
        }
    }
}
