/*
 * Sends the administrator's edited data to a controller, and opens the connection it goes over.
 * LAN log-on builds a channel over basic HTTP and fetches the controller's RSA public key. It then
 * hands over the encrypted password and a fresh AES key and IV, which are kept in fields so
 * CreateSessionAes can rebuild the same cipher later. SendToController calls the Update and Delete
 * helpers in a fixed order; each serializes an object to XML, encrypts it with that cipher and
 * passes the bytes to one AdminService call. The offsite path instead writes the whole settings
 * set as one encrypted file into a local or network folder. AdminService stays null until a log-on
 * succeeds, and the sync handler checks for that before a LAN send.
 */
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
using MelmeNex.Dialogs;
using MFPAdminInterface;

namespace MelmeNex
{    
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sends all of pApp.appSettings as one AllUsersSettings XML document in a single encrypted
        /// UpdateAppSettings call; any serialization or service exception propagates to
        /// SendToController.
        /// </summary>
        private void UpdateSettings(Aes aes)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(AllUsersSettings));
            MemoryStream mStream = new MemoryStream();
            xmlSerializer.Serialize(mStream, pApp.appSettings);
            mStream.Seek(0, SeekOrigin.Begin);

            byte[] message = mStream.ToArray();

            // Each message gets its own encryptor from the same key and IV, so every ciphertext
            // starts again from the IV and the controller can decrypt each message on its own.
            using (var encryptedTransform = aes.CreateEncryptor(aes.Key, aes.IV))
            {
                using (MemoryStream encryptedStream = new MemoryStream())
                {
                    using (CryptoStream encryptStream = new CryptoStream(encryptedStream, encryptedTransform, CryptoStreamMode.Write))
                    {
                        encryptStream.Write(message, 0, message.Count());
                    }

                    // The CryptoStream has to be disposed before this read, because disposing
                    // writes the final padded block; MemoryStream.ToArray still works after the
                    // CryptoStream has closed it.
                    AdminService.UpdateAppSettings(encryptedStream.ToArray());
                }
            }
        }

        /// <summary>
        /// Sends one encrypted UpdatePreset call per preset; a null or empty list sends nothing. An
        /// exception part way stops the loop, so earlier presets have already been sent and later
        /// ones have not.
        /// </summary>
        private void UpdatePresets(Aes aes)
        {

            try
            {
                if ((pApp.presets.PresetsList != null) && (pApp.presets.PresetsList.Count > 0))
                {                    
                    // One Preset serializer is built before the loop and reused for every item.
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(Preset));

                    foreach (Preset presets in pApp.presets.PresetsList)
                    {
                        MemoryStream mStream = new MemoryStream();
                        xmlSerializer.Serialize(mStream, presets);
                        mStream.Seek(0, SeekOrigin.Begin);

                        byte[] message = mStream.ToArray();
                        
                        using (var encryptedTransform = aes.CreateEncryptor(aes.Key, aes.IV))
                        {
                            using (MemoryStream encryptedStream = new MemoryStream())
                            {
                                using (CryptoStream encryptStream = new CryptoStream(encryptedStream, encryptedTransform, CryptoStreamMode.Write))
                                {
                                    encryptStream.Write(message, 0, message.Count());
                                }

                                AdminService.UpdatePreset(encryptedStream.ToArray());
                            }
                        }
                    }                    
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends each whole Preset object queued in pApp.deletePresetList through DeletePreset, not
        /// just a name. SendToController clears the queue only after every send succeeds, so after
        /// a failure the deletions stay queued and go again on the next sync.
        /// </summary>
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

                        byte[] message = mStream.ToArray();

                        using (var encryptedTransform = aes.CreateEncryptor(aes.Key, aes.IV))
                        {
                            using (MemoryStream encryptedStream = new MemoryStream())
                            {
                                using (CryptoStream encryptStream = new CryptoStream(encryptedStream, encryptedTransform, CryptoStreamMode.Write))
                                {
                                    encryptStream.Write(message, 0, message.Count());
                                }

                                AdminService.DeletePreset(encryptedStream.ToArray());
                            }
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends pApp.keyOperatorInfo as a single KeyOperatorInformation XML document in one
        /// UpdateKeyOperatorInfo call.
        /// </summary>
        private void UpdateKeyOperatorInfo(Aes aes)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(KeyOperatorInformation));
            MemoryStream mStream = new MemoryStream();
            xmlSerializer.Serialize(mStream, pApp.keyOperatorInfo);
            mStream.Seek(0, SeekOrigin.Begin);

            byte[] message = mStream.ToArray();

            AdminService.UpdateKeyOperatorInfo(message);
        }

        /// <summary>
        /// Sends one encrypted UpdateUser call per user; a null or empty list sends nothing.
        /// SendToController runs this after the user deletes.
        /// </summary>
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

                    byte[] message = mStream.ToArray();

                    using (var encryptedTransform = aes.CreateEncryptor(aes.Key, aes.IV))
                    {
                        using (MemoryStream encryptedStream = new MemoryStream())
                        {
                            using (CryptoStream encryptStream = new CryptoStream(encryptedStream, encryptedTransform, CryptoStreamMode.Write))
                            {
                                encryptStream.Write(message, 0, message.Count());
                            }

                            AdminService.UpdateUser(encryptedStream.ToArray());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Log on over the LAN: address, port, administrator and password from the log-on dialog.
        /// An address or port not yet known is kept in the admin settings for the next time.
        /// </summary>
        void LANLogOn(bool logOn)
        {
            // The dialog is given the remembered addresses and ports to offer. Cancelling returns
            // before any credentials or settings change.
            LogOnRemoteAdminDia dia = new LogOnRemoteAdminDia(adminSettings.mfpIpAdresses, adminSettings.ports);
            if (dia.ShowDialog() != true)
            {
                return;
            }

            string address = dia.IpCombo.cBox.Text.Trim();
            string portStr = dia.PortCombo.cBox.Text.Trim();
            // Hands the credentials and endpoint over before OpenClient, which builds its endpoint
            // and log-on from the connection and credential fields.
            SetClientCredentials(dia.UserNameControl.tBox.Text, dia.PasswordControl.tBox.Password, address, portStr);

            bool listsChanged = false;
            // Empty entries are not remembered, and Contains keeps out duplicates. Retyping a
            // known address leaves listsChanged false, so nothing is saved. New entries are saved
            // even if the connection below then fails.
            if (address != "" && !adminSettings.mfpIpAdresses.Contains(address))
            {
                adminSettings.mfpIpAdresses.Add(address);
                listsChanged = true;
            }
            if (portStr != "" && !adminSettings.ports.Contains(portStr))
            {
                adminSettings.ports.Add(portStr);
                listsChanged = true;
            }
            if (listsChanged)
            {
                SaveAdminSetting();
            }

            // OpenClient catches every exception itself and returns false, so the cursor reset is
            // always reached.
            Mouse.OverrideCursor = Cursors.Wait;
            // readSettings is false, so this log-on does not pull the controller's settings.
            bool connected = OpenClient(logOn, false);
            Mouse.OverrideCursor = null;
            if (connected)
            {
                SetLoggedOn(true);
                mfpSytemIP.Text = MelmeNex.Properties.Resources.MFPSystemControllerString + ": " + address;
            }
        }

        /// <summary>
        /// logOn opens the channel to the controller and logs on: the password and a new AES key
        /// and IV go over encrypted with the controller's RSA public key, and that key and IV
        /// encrypt everything after it. readSettings reads the controller's settings and takes them
        /// in as a read file is taken in. Failures show a message and return false.
        /// </summary>
        bool OpenClient(bool logOn, bool readSettings)
        {
            try
            {
                if (logOn)
                {
                    // Cleared first so that a failed log-on leaves no earlier channel in use;
                    // syncButton_Click then refuses a LAN send.
                    AdminService = null;
                    BasicHttpBinding binding = new BasicHttpBinding();
                    // Both limits are raised so that large settings arrays, such as the
                    // GetSettings reply, are not rejected by the binding's default quotas.
                    binding.MaxReceivedMessageSize = int.MaxValue;
                    binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    // A malformed address or port throws UriFormatException here, which the
                    // filtered catch below reports as not connected.
                    channelFactory = new ChannelFactory<IAdminService>(binding, new EndpointAddress("http://" + ipAddress + ":" + port + "/MFPAdmin"));
                    IAdminService service = channelFactory.CreateChannel();

                    XmlSerializer keySerializer = new XmlSerializer(typeof(RSAKeyValue));
                    // GetPublicKey returns XML text that RSAKeyValue maps onto. Only the public
                    // modulus and exponent are imported.
                    rsaKeyV = (RSAKeyValue)keySerializer.Deserialize(new StringReader(service.GetPublicKey()));
                    rsaKeyInfo = new RSAParameters { Modulus = rsaKeyV.Modulus, Exponent = rsaKeyV.Exponent };

                    // Aes.Create generates a random key and IV. Only the byte arrays are kept; the
                    // Aes object is disposed, and CreateSessionAes rebuilds one from them.
                    using (Aes aes = Aes.Create())
                    {
                        sessionKey = aes.Key;
                        sessionIV = aes.IV;
                    }

                    bool loggedOn;
                    using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
                    {
                        rsa.ImportParameters(rsaKeyInfo);
                        // The true argument selects OAEP padding, which caps each plaintext. With
                        // a 2048-bit key (256 bytes), SHA-1 OAEP allows at most 256 - 42 = 214
                        // bytes, so a longer UTF-8 password throws and is reported as a transfer
                        // failure.
                        passBytes = rsa.Encrypt(System.Text.Encoding.UTF8.GetBytes(adminPassword), true);
                        loggedOn = service.LogOn(adminName, passBytes, rsa.Encrypt(sessionKey, true), rsa.Encrypt(sessionIV, true));
                    }
                    // A rejected log-on leaves AdminService null.
                    if (!loggedOn)
                    {
                        MessageBox.Show(MelmeNex.Properties.Resources.MFPSystemControllerString + ": " + MelmeNex.Properties.Resources.NotConnectedString);
                        return false;
                    }
                    AdminService = service;
                }

                // Can run without logOn on an existing session. If no log-on ever succeeded,
                // AdminService is null, and the resulting exception ends in the
                // data-transfer-failed message.
                if (readSettings)
                {
                    byte[] encrypted = AdminService.GetSettings();
                    using (Aes aes = CreateSessionAes())
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Decrypts with the session key and IV. A wrong key or corrupt data throws
                        // CryptographicException, which the general catch turns into false.
                        using (CryptoStream decryptStream = new CryptoStream(new MemoryStream(encrypted), aes.CreateDecryptor(aes.Key, aes.IV), CryptoStreamMode.Read))
                        {
                            decryptStream.CopyTo(ms);
                        }
                        // CopyTo left the position at the end, and Deserialize reads from the
                        // current position, so the stream must be rewound.
                        ms.Seek(0, SeekOrigin.Begin);
                        XmlSerializer serializer = new XmlSerializer(typeof(SaveSettings));
                        ApplySettings((SaveSettings)serializer.Deserialize(ms));
                    }
                }
                return true;
            }
            catch (Exception ex) when (ex is CommunicationException || ex is TimeoutException || ex is UriFormatException)
            {
                MessageBox.Show(MelmeNex.Properties.Resources.MFPSystemControllerString + ": " + MelmeNex.Properties.Resources.NotConnectedString);
            }
            catch (Exception)
            {
                MessageBox.Show(MelmeNex.Properties.Resources.DataTransferFailedString);
            }
            return false;
        }

        /// <summary>
        /// The AES key and IV handed to the controller at log-on.
        /// </summary>
        Aes CreateSessionAes()
        {
            // The caller owns and disposes the result. Before the first log-on, sessionKey is null
            // and the Key setter throws.
            Aes aes = Aes.Create();
            aes.Key = sessionKey;
            aes.IV = sessionIV;
            return aes;
        }

        /// <summary>
        /// Sends the edited data: over the LAN to the logged-on controller, or offsite into the
        /// system's toController folder.
        /// </summary>
        void syncButton_Click(object sender, RoutedEventArgs e)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            bool sent;
            // Short-circuiting skips the send when there is no channel or no selected system. sent
            // is then false and the same failure message appears. Neither send method lets an
            // exception out, so the cursor reset is always reached.
            if (adminSettings.remoteAdminIsLAN)
            {
                sent = AdminService != null && SendToController();
            }
            else
            {
                sent = !String.IsNullOrEmpty(offsiteSelectedSystem) && SendOffsite();
            }
            Mouse.OverrideCursor = null;

            if (!sent)
            {
                MessageBox.Show(MelmeNex.Properties.Resources.DataTransferFailedString);
            }
        }

        bool SendToController()
        {
            try
            {
                // One Aes serves every call. The order is settings, presets, preset deletes, key
                // operator information, user deletes and then user updates.
                using (Aes aes = CreateSessionAes())
                {
                    UpdateSettings(aes);
                    UpdatePresets(aes);
                    DeletePresets(aes);
                    UpdateKeyOperatorInfo(aes);

                    // Deletes go before UpdateUsers, so a name deleted or renamed away and then
                    // given to a user again is sent after its delete, not lost.
                    foreach (string userName in deleteUserList)
                    {
                        // A user delete carries only the UTF-8 name, not an XML document.
                        byte[] message = System.Text.Encoding.UTF8.GetBytes(userName);
                        using (MemoryStream encryptedStream = new MemoryStream())
                        {
                            using (CryptoStream encryptStream = new CryptoStream(encryptedStream, aes.CreateEncryptor(aes.Key, aes.IV), CryptoStreamMode.Write))
                            {
                                encryptStream.Write(message, 0, message.Length);
                            }

                            AdminService.DeleteUser(encryptedStream.ToArray());
                        }
                    }
                    UpdateUsers(aes);
                }
                // Reached only when every send succeeded. After an exception, both delete queues
                // survive, and the next sync resends them along with all the other data.
                pApp.ClearDeletePresetList();
                deleteUserList.Clear();
                return true;
            }
            catch
            {
                // Every failure becomes false, and the caller shows one generic message.
                return false;
            }
        }

        /// <summary>
        /// Writes the data, encrypted with the administrator's password, to
        /// folder\system\toController\savesettingsdata.indat: the counterpart of the fromController
        /// file that OffsiteLogOn reads. The folder is found as RemoteMFPSystemListDia finds it.
        /// </summary>
        bool SendOffsite()
        {
            try
            {
                // Starts with the local folder; a network folder replaces it below.
                string serverPath = adminSettings.remoteAdminFolderLocalFolder;
                ConnectToSharedFolder nasConnection = null;
                if (adminSettings.remoteAdminUseNetworkFolder)
                {
                    serverPath = ConnectToSharedFolder.GetServerPath(adminSettings.remoteAdminNetworkFolderServerName, adminSettings.remoteAdminNetworkFolderSubFolderName);
                    nasConnection = new ConnectToSharedFolder();
                    // The folder password is stored encrypted and is decrypted only for this
                    // Connect call. A failed connect returns before any file is written.
                    if (!nasConnection.Connect(serverPath, adminSettings.remoteAdminFolderCredenatialsName, SecString.Decrypt(adminSettings.remoteAdminFolderCredentialsPasswordSec), adminSettings.remoteAdminFolderCredentialsFolderDomain))
                    {
                        return false;
                    }
                }

                // C# allows using on null and skips Dispose, so the local-folder path works with
                // nasConnection null. A network connection is disposed after the file is written.
                using (nasConnection)
                {
                    // For example, serverPath D:\Admin and system Office1 give
                    // D:\Admin\Office1\toController.
                    string folder = serverPath + "\\" + offsiteSelectedSystem + "\\toController";
                    // Creates any missing parent folders and does nothing if the folder already
                    // exists.
                    Directory.CreateDirectory(folder);
                    using (MemoryStream ms = new MemoryStream())
                    using (FileStream fs = new FileStream(folder + "\\savesettingsdata.indat", FileMode.Create))
                    {
                        XmlSerializer serializer = new XmlSerializer(typeof(SaveSettings));
                        serializer.Serialize(ms, GetCurrentSettings());
                        EncryptStream.Encrypt(ms, fs, adminPassword);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private enum InfoSource
        {
            INFO_SOURCE_NOT_SET,
            INFO_SOURCE_AIO,
            INFO_SOURCE_FILE,
        }

        /// <summary>
        /// XmlSerializer maps the GetPublicKey XML onto this class: the root element matches the
        /// class name, and the Modulus and Exponent elements match the fields, with their byte
        /// arrays read as base64.
        /// </summary>
        public class RSAKeyValue
        {
            public byte[] Modulus;
            public byte[] Exponent;
        }
    }
}
