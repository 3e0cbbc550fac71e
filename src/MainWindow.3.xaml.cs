using System;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Input;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Windows.Interop;
using System.Runtime.Remoting.Contexts;
using CtxRegistryInfo;
using System.ServiceModel.Channels;

namespace MelmeNex
{    
    public partial class MainWindow : Window
    {
        private void UpdateSettings(Aes aes)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(AllUsersSettings));
            MemoryStream mStream = new MemoryStream();
            xmlSerializer.Serialize(mStream, pApp.appSettings);
            mStream.Seek(0, SeekOrigin.Begin);

            byte[] message = mStream.GetBuffer();

            using (var encryptedTransform = aes.CreateEncryptor(aes.Key, aes.IV))
            {
                using (MemoryStream encryptedStream = new MemoryStream())
                {
                    using (CryptoStream encryptStream = new CryptoStream(encryptedStream, encryptedTransform, CryptoStreamMode.Write))
                    {
                        encryptStream.Write(message, 0, message.Count());
                    }

                    AdminService.UpdateAppSettings(encryptedStream.GetBuffer());
                }
            }
        }

        private void UpdatePresets(Aes aes)
        {

            try
            {
                if ((pApp.presets.PresetsList != null) && (pApp.presets.PresetsList.Count > 0))
                {                    
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(Preset));

                    foreach (Preset presets in pApp.presets.PresetsList)
                    {
                        MemoryStream mStream = new MemoryStream();
                        xmlSerializer.Serialize(mStream, presets);
                        mStream.Seek(0, SeekOrigin.Begin);

                        byte[] message = mStream.GetBuffer();
                        
                        using (var encryptedTransform = aes.CreateEncryptor(aes.Key, aes.IV))
                        {
                            using (MemoryStream encryptedStream = new MemoryStream())
                            {
                                using (CryptoStream encryptStream = new CryptoStream(encryptedStream, encryptedTransform, CryptoStreamMode.Write))
                                {
                                    encryptStream.Write(message, 0, message.Count());
                                }

                                AdminService.UpdatePreset(encryptedStream.GetBuffer());
                            }
                        }
                    }                    
                }
            }
            catch
            { }
        }

        private void DeletePresets(Aes aes)
        {
            try
            {
                if ((pApp.deletePresetList != null) && (pApp.deletePresetList.Count > 0))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(Preset));

                    foreach (Preset presets in pApp.deletePresetList)
                    {
                        MemoryStream mStream = new MemoryStream();
                        xmlSerializer.Serialize(mStream, presets);
                        mStream.Seek(0, SeekOrigin.Begin);

                        byte[] message = mStream.GetBuffer();

                        using (var encryptedTransform = aes.CreateEncryptor(aes.Key, aes.IV))
                        {
                            using (MemoryStream encryptedStream = new MemoryStream())
                            {
                                using (CryptoStream encryptStream = new CryptoStream(encryptedStream, encryptedTransform, CryptoStreamMode.Write))
                                {
                                    encryptStream.Write(message, 0, message.Count());
                                }

                                AdminService.DeletePreset(encryptedStream.GetBuffer());
                            }
                        }
                    }
                }
            }
            catch
            { }
        }

        private void UpdateKeyOperatorInfo(Aes aes)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(KeyOperatorInformation));
            MemoryStream mStream = new MemoryStream();
            xmlSerializer.Serialize(mStream, pApp.keyOperationInfo);
            mStream.Seek(0, SeekOrigin.Begin);

            byte[] message = mStream.GetBuffer();

            AdminService.UpdateKeyOperatorInfo(message);
        }

        private void UpdateUsers(Aes aes)
        {
            if ((pApp.users.usersList != null) && (pApp.users.usersList.Count > 0))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(User));

                foreach (User user in pApp.users.usersList)
                {
                    MemoryStream mStream = new MemoryStream();
                    xmlSerializer.Serialize(mStream, user);
                    mStream.Seek(0, SeekOrigin.Begin);

                    byte[] message = mStream.GetBuffer();

                    using (var encryptedTransform = aes.CreateEncryptor(aes.Key, aes.IV))
                    {
                        using (MemoryStream encryptedStream = new MemoryStream())
                        {
                            using (CryptoStream encryptStream = new CryptoStream(encryptedStream, encryptedTransform, CryptoStreamMode.Write))
                            {
                                encryptStream.Write(message, 0, message.Count());
                            }

                            AdminService.UpdateUser(encryptedStream.GetBuffer());
                        }
                    }
                }
            }
        }

        private enum InfoSource
        {
            INFO_SOURCE_NOT_SET,
            INFO_SOURCE_AIO,
            INFO_SOURCE_FILE,
        }

        public class RSAKeyValue
        {
            public byte[] Modulus;
            public byte[] Exponent;
        }
    }
}
