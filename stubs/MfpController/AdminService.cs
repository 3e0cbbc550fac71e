// STAND-IN for the MFP system controller's administration service (see Program.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Text;
using System.Xml.Serialization;
using MelmeNex;
using MFPAdminInterface;

namespace MfpController
{
    /// <summary>
    /// IAdminService against an in-memory SaveSettings: its own RSA key pair, the log-on check
    /// against the stored administrator hashes, AES with the key and IV of the last log-on,
    /// updates that replace a match or add, and deletes that remove it.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    class AdminService : IAdminService
    {
        readonly RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048);
        SaveSettings settings;
        byte[] sessionKey;
        byte[] sessionIV;

        public AdminService(string adminName, string adminPassword, string settingsFile, string foldersDir)
        {
            settings = new SaveSettings();
            if (settingsFile != null)
            {
                using (FileStream fs = File.OpenRead(settingsFile))
                {
                    settings = (SaveSettings)new XmlSerializer(typeof(SaveSettings)).Deserialize(fs);
                }
            }
            if (settings.userList == null) settings.userList = new List<User>();
            if (settings.presetList == null) settings.presetList = new List<Preset>();
            if (settings.allUsersSettings == null) settings.allUsersSettings = new AllUsersSettings();
            if (settings.keyOperator == null) settings.keyOperator = new KeyOperatorInformation();

            User admin = new User { name = adminName, userLevel = UserLevel.Administrator, pin = "" };
            byte[] salt;
            admin.pass = new Hash().HashPassword(adminPassword, out salt);
            admin.sPass = salt;
            settings.userList.RemoveAll(u => u.name == adminName);
            settings.userList.Add(admin);
            settings.noOfUsers = settings.userList.Count;

            if (foldersDir != null)
            {
                // The directory tree stands for the controller's D:\MFP\ folder.
                MyTreeNode<string> root = new MyTreeNode<string>(@"D:\MFP\");
                AddFolders(new DirectoryInfo(foldersDir), root);
                MemoryStream ms = new MemoryStream();
                new BinaryFormatter().Serialize(ms, new List<MyTreeNode<string>> { root });
                settings.folderTree = ms.ToArray();
            }
        }

        static void AddFolders(DirectoryInfo dir, MyTreeNode<string> node)
        {
            foreach (DirectoryInfo sub in dir.GetDirectories().OrderBy(d => d.Name))
            {
                MyTreeNode<string> child = new MyTreeNode<string>(sub.Name);
                node.Children.Add(child);
                AddFolders(sub, child);
            }
        }

        static void Log(string line)
        {
            Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + line);
        }

        /// <summary>
        /// Takes in a SaveSettings file that the program wrote to toController.
        /// </summary>
        public void ImportFile(string file, string password)
        {
            using (FileStream fs = File.OpenRead(file))
            using (MemoryStream ms = new MemoryStream())
            {
                EncryptStream.Decrypt(fs, ms, password);
                SaveSettings read = (SaveSettings)new XmlSerializer(typeof(SaveSettings)).Deserialize(ms);
                read.folderTree = settings.folderTree;
                if (read.userList == null) read.userList = new List<User>();
                if (read.presetList == null) read.presetList = new List<Preset>();
                read.noOfUsers = read.userList.Count;
                settings = read;
            }
        }

        /// <summary>
        /// Writes the settings for OffsiteLogOn to read from fromController.
        /// </summary>
        public void ExportFile(string file, string password)
        {
            using (MemoryStream ms = new MemoryStream())
            using (FileStream fs = new FileStream(file, FileMode.Create))
            {
                new XmlSerializer(typeof(SaveSettings)).Serialize(ms, settings);
                EncryptStream.Encrypt(ms, fs, password);
            }
        }

        public string GetPublicKey()
        {
            Log("GetPublicKey");
            return rsa.ToXmlString(false);
        }

        public bool LogOn(string adminName, byte[] password, byte[] key, byte[] iv)
        {
            bool ok = false;
            try
            {
                string pwd = Encoding.UTF8.GetString(rsa.Decrypt(password, true));
                User admin = settings.userList.FirstOrDefault(u => u.name == adminName && u.userLevel == UserLevel.Administrator);
                if (admin != null && new Hash().CheckHashPassword(pwd, admin.sPass, admin.pass))
                {
                    sessionKey = rsa.Decrypt(key, true);
                    sessionIV = rsa.Decrypt(iv, true);
                    ok = true;
                }
            }
            catch (CryptographicException)
            {
            }
            Log("LogOn " + adminName + ": " + (ok ? "accepted" : "refused"));
            return ok;
        }

        public byte[] GetSettings()
        {
            Log("GetSettings");
            settings.noOfUsers = settings.userList.Count;
            MemoryStream ms = new MemoryStream();
            new XmlSerializer(typeof(SaveSettings)).Serialize(ms, settings);
            return Crypt(ms.ToArray(), true);
        }

        public void UpdateAppSettings(byte[] data)
        {
            settings.allUsersSettings = Read<AllUsersSettings>(Crypt(data, false));
            Log("UpdateAppSettings");
        }

        public void UpdatePreset(byte[] data)
        {
            Preset preset = Read<Preset>(Crypt(data, false));
            int index = settings.presetList.FindIndex(p => p.PresetName == preset.PresetName && p.type == preset.type);
            if (index >= 0) settings.presetList[index] = preset;
            else settings.presetList.Add(preset);
            Log("UpdatePreset " + preset.type + " " + preset.PresetName + (index >= 0 ? " (replaced)" : " (added)"));
        }

        public void DeletePreset(byte[] data)
        {
            Preset preset = Read<Preset>(Crypt(data, false));
            int removed = settings.presetList.RemoveAll(p => p.PresetName == preset.PresetName && p.type == preset.type);
            Log("DeletePreset " + preset.type + " " + preset.PresetName + ": " + removed + " removed");
        }

        public void UpdateKeyOperatorInfo(byte[] data)
        {
            settings.keyOperator = Read<KeyOperatorInformation>(data);
            Log("UpdateKeyOperatorInfo " + settings.keyOperator.keyOperatorName);
        }

        public void UpdateUser(byte[] data)
        {
            User user = Read<User>(Crypt(data, false));
            int index = settings.userList.FindIndex(u => u.name == user.name);
            if (index >= 0) settings.userList[index] = user;
            else settings.userList.Add(user);
            settings.noOfUsers = settings.userList.Count;
            Log("UpdateUser " + user.name + (index >= 0 ? " (replaced)" : " (added)"));
        }

        public void DeleteUser(byte[] data)
        {
            string name = Encoding.UTF8.GetString(Crypt(data, false));
            int removed = settings.userList.RemoveAll(u => u.name == name);
            settings.noOfUsers = settings.userList.Count;
            Log("DeleteUser " + name + ": " + removed + " removed");
        }

        /// <summary>
        /// AES with the key and IV of the last log-on; refused before any log-on.
        /// </summary>
        byte[] Crypt(byte[] data, bool encrypt)
        {
            if (sessionKey == null)
                throw new FaultException("Not logged on");
            using (Aes aes = Aes.Create())
            {
                ICryptoTransform transform = encrypt ? aes.CreateEncryptor(sessionKey, sessionIV) : aes.CreateDecryptor(sessionKey, sessionIV);
                using (transform)
                {
                    return transform.TransformFinalBlock(data, 0, data.Length);
                }
            }
        }

        /// <summary>
        /// The program sends just its XML, with no bytes after it.
        /// </summary>
        static T Read<T>(byte[] xml)
        {
            return (T)new XmlSerializer(typeof(T)).Deserialize(new MemoryStream(xml));
        }
    }
}
