/*
 * Checks the pieces that store settings: password-based stream encryption, salted password hashes,
 * the XML form of SaveSettings and the binary form of the folder tree. Each test builds its own
 * data in memory or in temp files, so the tests do not depend on each other.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using MelmeNex;
using MFPAdminInterface;
using Xunit;

namespace MelmeNex.Tests
{
    public class SettingsDataTests
    {
        /// <summary>
        /// Encrypts the bytes into a new temp file and returns its path; the caller deletes the
        /// file.
        /// </summary>
        static string Encrypted(byte[] data, string password)
        {
            string file = Path.GetTempFileName();
            using (MemoryStream ms = new MemoryStream())
            using (FileStream fs = new FileStream(file, FileMode.Create))
            {
                ms.Write(data, 0, data.Length);
                EncryptStream.Encrypt(ms, fs, password);
            }
            return file;
        }

        [Fact]
        public void EncryptStream_RoundTripsWithThePasswordAndRefusesAnother()
        {
            // 1000 'x' characters plus "end" make 1003 bytes of input.
            byte[] data = Encoding.UTF8.GetBytes(new string('x', 1000) + "end");
            string file = Encrypted(data, "secret");
            Assert.NotEqual(data, File.ReadAllBytes(file));

            using (FileStream fs = new FileStream(file, FileMode.Open))
            using (MemoryStream ms = new MemoryStream())
            {
                EncryptStream.Decrypt(fs, ms, "secret");
                // Decrypt leaves the output stream at position 0, so it can be read without a
                // seek.
                Assert.Equal(0, ms.Position);
                Assert.Equal(data, ms.ToArray());
            }
            using (FileStream fs = new FileStream(file, FileMode.Open))
            {
                // The password differs only in case, and decrypting with it throws a
                // CryptographicException or a subclass, which ThrowsAny accepts.
                Assert.ThrowsAny<CryptographicException>(() => EncryptStream.Decrypt(fs, new MemoryStream(), "Secret"));
            }
            File.Delete(file);
        }

        [Fact]
        public void Hash_AcceptsTheRightPasswordOnly()
        {
            Hash hash = new Hash();
            byte[] salt;
            // The salt comes back through the out parameter, and both the salt and the stored hash
            // are needed to check a password later.
            byte[] stored = hash.HashPassword("1234", out salt);

            Assert.True(hash.CheckHashPassword("1234", salt, stored));
            Assert.False(hash.CheckHashPassword("1235", salt, stored));
            // A missing salt or a missing stored hash makes the check return false instead of
            // throwing.
            Assert.False(hash.CheckHashPassword("1234", null, stored));
            Assert.False(hash.CheckHashPassword("1234", salt, null));
        }

        [Fact]
        public void SaveSettings_XmlRoundTripKeepsUsersPresetsAndSettings()
        {
            AllUsersSettings settings = new AllUsersSettings { TimeOutMins = 12, usesMM = true, defaultPresetNameSCAN = "Scan A" };
            settings.userSize3.width = 210;
            User admin = new User { name = "admin", userLevel = UserLevel.Administrator };
            admin.pass = new Hash().HashPassword("1234", out byte[] salt);
            admin.sPass = salt;
            Preset preset = new Preset { PresetName = "Scan A", type = PresetType.SCAN_PRESET, level = PresetLevel.USER_PRESET, userName = "admin" };
            preset.AddToDisplayOFFList("bob");
            SaveSettings ss = new SaveSettings
            {
                userList = new List<User> { admin },
                noOfUsers = 1,
                allUsersSettings = settings,
                keyOperator = new KeyOperatorInformation { keyOperatorName = "Kim" },
                presetList = new List<Preset> { preset },
            };

            XmlSerializer serializer = new XmlSerializer(typeof(SaveSettings));
            MemoryStream ms = new MemoryStream();
            serializer.Serialize(ms, ss);
            // The serializer leaves the stream at its end, so without this rewind the reader would
            // find nothing to read.
            ms.Seek(0, SeekOrigin.Begin);
            SaveSettings read = (SaveSettings)serializer.Deserialize(ms);

            Assert.Equal(12, read.allUsersSettings.TimeOutMins);
            Assert.Equal(210, read.allUsersSettings.userSize3.width);
            Assert.Equal("Scan A", read.allUsersSettings.defaultPresetNameSCAN);
            Assert.Equal("Kim", read.keyOperator.keyOperatorName);
            User readAdmin = Assert.Single(read.userList);
            // Hash and salt survive the XML round trip intact, so the original password still
            // checks.
            Assert.True(new Hash().CheckHashPassword("1234", readAdmin.sPass, readAdmin.pass));
            Preset readPreset = Assert.Single(read.presetList);
            Assert.Equal(PresetLevel.USER_PRESET, readPreset.level);
            Assert.Equal(new[] { "bob" }, readPreset.displayOffUserList);
        }

        [Fact]
        public void FolderTree_RoundTripsThroughBinaryFormatterAndRefusesOtherTypes()
        {
            MyTreeNode<string> root = new MyTreeNode<string>(@"D:\MFP\");
            MyTreeNode<string> scans = new MyTreeNode<string>("Scans");
            scans.Children.Add(new MyTreeNode<string>("2026"));
            root.Children.Add(scans);

            MemoryStream ms = new MemoryStream();
            new BinaryFormatter().Serialize(ms, new List<MyTreeNode<string>> { root });
            // Only the reading formatter carries MyTreeNodeBinder; writing needs no binder.
            BinaryFormatter treeReader = new BinaryFormatter { Binder = new MyTreeNodeBinder() };
            List<MyTreeNode<string>> tree = (List<MyTreeNode<string>>)treeReader.Deserialize(new MemoryStream(ms.ToArray()));

            Assert.Equal(@"D:\MFP\", tree[0].Name);
            // Children[0].Children[0] reaches the grandchild "2026", so nesting two levels deep is
            // kept.
            Assert.Equal("2026", tree[0].Children[0].Children[0].Name);

            // A blob of any other type is refused before an object of it is made.
            ms = new MemoryStream();
            new BinaryFormatter().Serialize(ms, new List<string> { "x" });
            Assert.Throws<SerializationException>(() => treeReader.Deserialize(new MemoryStream(ms.ToArray())));
        }
    }
}
