/*
 * Runs the main window of a settings administration program. It picks the interface language,
 * keeps its own admin settings as XML in a machine-wide data folder, and reads a SaveSettings
 * bundle from a chosen file, from the controller through OpenClient, or from an offsite system
 * folder. A successful read goes through ApplySettings into the shared App object and then through
 * BuildLHSMenu. BuildLHSMenu fills the left-hand settings list once and slides a fresh second page
 * into view. The fields menu1 to menu3 hold the pages of the sliding menu: each click builds the
 * next page, and SlideLeft or the back handlers move between them. infoSource and infoHasBeenRead
 * decide which of the send, read and save buttons are shown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Xml.Serialization;

using Microsoft.Win32;

using MelmeNex.Controls;
using MelmeNex.Dialogs;

using MFPAdminInterface;
using System.Globalization;
using System.Threading;

namespace MelmeNex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shared application object. ApplySettings writes the users, presets, key operator and
        /// all-users settings it reads into this object, and GetCurrentSettings reads them back
        /// from it.
        /// </summary>
        App pApp = (App)Application.Current;

        /// <summary>
        /// menu1 is the left-hand settings list placed in LHSMenu; menu2 and menu3 are the first
        /// and second pages of menuSlide. The pages are rebuilt on clicks, and the back handlers
        /// slide to whatever these fields hold at that moment.
        /// </summary>
        ListMenuView menu1;
        UserControl menu2;
        UserControl menu3;
        UserControl menu4;
        UserControl menu5;
        UserControl menu6;

        EventHandler storyBoardComplete;

        // Empty until a folder tree is read; the folder pickers enumerate it.
        List<MyTreeNode<string>> treeList = new List<MyTreeNode<string>>();
        /// <summary>
        /// Source for the bound row titles. It is replaced with a new instance before each read
        /// from a file or from the controller. It must be set before BuildLHSMenu, which calls its
        /// Init.
        /// </summary>
        SettingsViewData settingsViewData;

        /// <summary>
        /// Set once the rows of menu1 are added, so repeated reads don't add them twice. ClearMenus
        /// resets it when it creates a new menu1.
        /// </summary>
        bool bSettingViewBuilt = false;
        /// <summary>
        /// Where the current data came from. It is stored last in SetInfoHasBeenRead and read by
        /// SetLoggedOn to decide whether the send button shows.
        /// </summary>
        InfoSource infoSource;

        MenuSelection automaticUpdatesLocation;
        MenuSelectionSwitch autoUpdateSwitch;
        MenuSelectionSwitch autoSecurityUpdatesSwitch;
        MenuSelectionSwitch emailLowInkSwitch;
        MenuSelectionSwitch mediaOutSwitch;
        bool preferencesUSeOnOFFText;
        MenuSelectionSwitch allowNetworkFolderSelection;
        List<string> deleteUserList = new List<string>();

        RSAParameters rsaKeyInfo;
        ChannelFactory<IAdminService> channelFactory;
        IAdminService AdminService;
        RSAKeyValue rsaKeyV;
        byte[] passBytes;
        string ipAddress;
        string port;
        string adminName;
        /// <summary>
        /// Set by SetClientCredentials. It is also the password passed to EncryptStream whenever an
        /// encrypted bundle or admin settings file is read or written.
        /// </summary>
        string adminPassword;
        static byte[] sessionKey;
        static byte[] sessionIV;

        /// <summary>
        /// Name of the offsite system whose data OffsiteLogOn last read successfully; it stays
        /// empty otherwise.
        /// </summary>
        string offsiteSelectedSystem = "";

        /// <summary>
        /// Program preferences kept in the settings file. Window_Loaded replaces this default
        /// instance with the saved one when that file reads.
        /// </summary>
        public AdminAppSettings adminSettings = new AdminAppSettings();
        string settingsFolder = "";

        MenuSelection localServerDetails = new MenuSelection();
        int MaxSwitchTextSize = 370;

        public MainWindow()
        {
            InitializeComponent();


            CtxRegistryInfo.CtxRegistryInfoProduct pRegInfo = CtxRegistryInfo.CtxRegistryInfoModule.MelmeNex;
            string language = "en-US";
            // The settings file is read here only for its language, before any text is set;
            // Window_Loaded reads it again for everything else. Without a saved language, the
            // thread's UI culture name is used.
            try
            {
                AdminAppSettings tempAdminSettings = ReadAdminSettings(GetSettingFileName());
                if(tempAdminSettings != null && tempAdminSettings.language != null)
                {
                    language = tempAdminSettings.language;
                }
                else
                {
                    language = Thread.CurrentThread.CurrentUICulture.Name;
                }

                // Only the listed codes are accepted; any other name, such as fr-CA, falls to
                // en-US. Only a listed code is copied into adminSettings.
                switch (language)
                {
                    case "en-US":
                    case "fr-FR":
                    case "fi-FI":
                    case "de-DE":
                    case "da-DK":
                    case "it-IT":
                    case "nl-NL":
                    case "pt-BR":
                    case "es-ES":
                    case "ja-JP":
                    case "ko-KR":
                    case "sv-SE":
                    case "pl-PL":
                    case "ru-RU":
                    case "zh-CHS":
                    case "zh-CHT":
                    case "cs":
                        adminSettings.language = language;
                        break;

                    default:
                        language = "en-US";
                        break;
                }
            }
            catch (Exception ec)
            {
                // On an error the language keeps the value it had reached when the exception was
                // thrown.
                MessageBox.Show(ec.Message);
            }

            // Set before any resource string is read below, so the title and button labels come
            // out in this language.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(language);

            LanguageText.Text = MelmeNex.Properties.Resources.LanguageString + ": " + GetFullLanguageNameFromLanguageCode(language);
            title.Text = MelmeNex.Properties.Resources.SystemAdministrationString;
            settingsButton.title.Text = MelmeNex.Properties.Resources.SettingsString;
            settingsButton.hitButton.Click += OnRemoteAdminSettings;


            // The version and build are added to the title only when registry info is available.
            if (pRegInfo != null)
            {
                title.Text += " V" + pRegInfo.Version + " " + MelmeNex.Properties.Resources.BuildString + " " + pRegInfo.InstallBuild;
            }

            mfpSytemIP.Text = MelmeNex.Properties.Resources.MFPSystemControllerString + ": " + MelmeNex.Properties.Resources.NotConnectedString;

            logonButton.title.Text = MelmeNex.Properties.Resources.LogonString;
            logonButton.hitButton.Click += OnLogonButton;
            syncButton.title.Text = MelmeNex.Properties.Resources.SendtoMFPSystemControllerString;
            syncButton.hitButton.Click += syncButton_Click;

            getInfoFromMFPSystemButton.title.Text = MelmeNex.Properties.Resources.ReadfromMFPSystemControllerString;
            getInfoFromMFPSystemButton.hitButton.Click += OnDownloadFromMFPButton;
            readFromFileButton.title.Text = MelmeNex.Properties.Resources.ReadFromFileString;
            readFromFileButton.hitButton.Click += OnReadFileButton;
            saveToFileButton.title.Text = MelmeNex.Properties.Resources.SaveToFileString;
            saveToFileButton.hitButton.Click += OnSavetoDiskButton;

            // The list title and content start hidden; BuildLHSMenu shows them after the first
            // successful read.
            menu1 = new ListMenuView("SETTINGS");
            menu1.title.Text = MelmeNex.Properties.Resources.SettingsString;
            menu1.title.Visibility = Visibility.Collapsed;
            menu1.contentControl1.Visibility = Visibility.Collapsed;
            LHSMenu.Child = menu1;

            // The sliding area starts on an empty page until data is read.
            menu2 = new BlankMenuView();
            menuSlide.Init(menu2);
            menuSlide.SetFirstMenu(menu2);

            // Hides the send, read-from-controller and save buttons until a log-on and a read have
            // happened.
            SetLoggedOn(false);
            SetInfoHasBeenRead(false, InfoSource.INFO_SOURCE_NOT_SET);
        }
		
		/// <summary>
		/// Returns the window to the state the constructor left it in: a new hidden menu1, a blank
		/// first page, no rows built, and the log-on buttons hidden.
		/// </summary>
		private void ClearMenus()
        {
            menu1 = new ListMenuView("SETTINGS");
            menu1.title.Text = MelmeNex.Properties.Resources.SettingsString;
            menu1.title.Visibility = Visibility.Collapsed;
            menu1.contentControl1.Visibility = Visibility.Collapsed;
            LHSMenu.Child = menu1;

            menu2 = new BlankMenuView();
            menuSlide.Init(menu2);
            menuSlide.SetFirstMenu(menu2);

            // Without this reset, BuildLHSMenu would skip adding rows to the new, empty menu1.
            bSettingViewBuilt = false;

            SetLoggedOn(false);
            SetInfoHasBeenRead(false, InfoSource.INFO_SOURCE_NOT_SET);
        }

        /// <summary>
        /// Opens the remote admin configuration dialog. On OK, it writes adminSettings unencrypted
        /// to the settings file.
        /// </summary>
        void OnRemoteAdminSettings(object sender, RoutedEventArgs e)
        {
            RemoteAdminConfigFolderDia configDia = new RemoteAdminConfigFolderDia();

            bool? bOK = configDia.ShowDialog();
            if (bOK.HasValue && bOK.Value)
            {
                SaveAdminSetting();

                // LAN and offsite have different menus and log-ons: start again from none.
                if (configDia.ResetInterfaceRequired())
                {
                    ClearMenus();
                }
            }
        }

        /// <summary>
        /// Only the language label is refreshed here; titles and buttons already on screen keep
        /// their current text.
        /// </summary>
        void OnLanguageText(object sender, MouseButtonEventArgs e)
        {
            LanguageDia dia = new LanguageDia();
            dia.ShowDialog();
            if (dia.diaOk)
            {
                // The constructor applies the saved language at the next start.
                adminSettings.language = GetLanguageCodeFromName(dia.lang);
                SaveAdminSetting();
                LanguageText.Text = MelmeNex.Properties.Resources.LanguageString + ": " + GetFullLanguageNameFromLanguageCode(adminSettings.language);
            }
        }

        /// <summary>
        /// Maps a display name from the language dialog to a culture code, the inverse of
        /// GetFullLanguageNameFromLanguageCode; for example, Dansk gives da-DK. The match is exact,
        /// including the trailing space in the two Chinese names, and any name not listed gives
        /// en-US.
        /// </summary>
        public string GetLanguageCodeFromName(string languageName)
        {
            switch (languageName)
            {
                case "Čeština":
                    return "cs";
                case "English":
                    return "en-US";
                case "中文（简体） ":
                    return "zh-CHS";
                case "中文（繁體） ":
                    return "zh-CHT";
                case "Deutsch":
                    return "de-DE";
                case "Español":
                    return "es-ES";
                case "Français":
                    return "fr-FR";
                case "Italiano":
                    return   "it-IT";
                case "日本語":
                    return   "ja-JP";
                case "한국어":
                    return   "ko-KR";
                case "Polski":
                    return   "pl-PL";
                case "Português BRA":
                    return   "pt-BR";
                case "Русский":
                    return   "ru-RU";
                case "Svenska":
                    return   "sv-SE";
                case "Suomi":
                    return "fi-FI";
                case "Nederlands":
                    return "nl-NL";
                case "Dansk":
                    return "da-DK";
            }
    
            return "en-US";
        }

        /// <summary>
        /// Maps a code back to its display name, so da-DK gives Dansk. Any code not listed, null
        /// included, falls through the switch to English.
        /// </summary>
        public string GetFullLanguageNameFromLanguageCode(string languageCode)
        {           
            switch (languageCode)
            {
                case "cs":
                    return "Čeština";
                case "en-US":
                    return "English";
                case "zh-CHS":
                    return "中文（简体） ";
                case "zh-CHT":
                    return "中文（繁體） ";
                case "de-DE":
                    return "Deutsch";
                case "es-ES":
                    return "Español";
                case "fr-FR":
                    return "Français";
                case "it-IT":
                    return  "Italiano";
                case "ja-JP":
                    return  "日本語";
                case "ko-KR":
                    return  "한국어";
                case "pl-PL":
                    return  "Polski";
                case "pt-BR":
                    return  "Português BRA";
                case "ru-RU":
                    return  "Русский";
                case "sv-SE":
                    return  "Svenska";
                case "fi-FI":
                    return  "Suomi";
                case "nl-NL":
                    return "Nederlands";
                case "da-DK":
                    return "Dansk";
            }

            return "English";
        }

        /// <summary>
        /// Reads a plain, unencrypted bundle chosen by the user. A failed read only shows a
        /// message; ReadFile applies nothing in that case, so the loaded data stays as it was.
        /// </summary>
        void OnReadFileButton(object sender, RoutedEventArgs e)
        {
			OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Text files (*.mfpSettings)|*.mfpSettings";
            bool? result = dlg.ShowDialog();

            if (result==true)
            {
                if (!ReadFile(dlg.FileName, InfoSource.INFO_SOURCE_FILE))
                {
                    MessageBox.Show(MelmeNex.Properties.Resources.DataTransferFailedString);
                }
            }
       }

        /// <summary>
        /// Loads a SaveSettings bundle and, on success, applies it and rebuilds the menus. For
        /// INFO_SOURCE_AIO, the LogOnOffsite dialog is shown first: an OK result supplies the data
        /// itself, and a false result ends the read. When that dialog returns no result, or for any
        /// other source, the file is deserialized as XML. It is decrypted first with adminPassword
        /// when encypted is true.
        /// </summary>
        bool ReadFile(string settingsFileStr, InfoSource infoSource,bool encypted=false)
        {
            bool bRC = false;
            SaveSettings ss = null;

            if(infoSource == InfoSource.INFO_SOURCE_AIO) //encrypted and offsite
            {
                LogOnOffsite logOnDia = new LogOnOffsite(settingsFileStr);

                bool? bOK = logOnDia.ShowDialog();

                if (bOK == true)
                {
                    ss = logOnDia.ss;
                    bRC = true;
                }
                else if (bOK == false)
                {
                    // Re-enables the window before giving up on the read.
                    IsEnabled = true;
                    return false;
                }
            }

            if (ss == null)
            {
                ss = new SaveSettings();

                try
                {
                    using (FileStream fs = new FileStream(settingsFileStr, FileMode.Open))
                    {
                        MemoryStream ms = new MemoryStream();
                        Stream stream = fs;

                        // The decrypted content goes into the memory stream, and deserialization
                        // reads from there instead of the file.
                        if (encypted)
                        {
                            stream = ms;
                            EncryptStream.Decrypt(fs, ms, adminPassword);
                        }

                        XmlSerializer serializer = new XmlSerializer(typeof(SaveSettings));
                        ss = (SaveSettings)serializer.Deserialize(stream);

                        if (ss != null)
                        {
                            bRC = true;
                        }
                    }
                }
                catch
                {
                    // Any open, decrypt or XML error counts as a failed read.
                    bRC = false;
                }
            }

            if (bRC)
            {
                // Marks the data as read and shows the save button; for a file source it also
                // shows the path.
                SetInfoHasBeenRead(true, infoSource, settingsFileStr);

                // A fresh settingsViewData is needed before BuildLHSMenu, which calls its Init.
                settingsViewData = new SettingsViewData();
                ApplySettings(ss);

                BuildLHSMenu();
            }

            return bRC;
        }

        /// <summary>
        /// Takes read settings, from a file or from the controller, into the program.
        /// </summary>
        void ApplySettings(SaveSettings ss)
        {
            // keyOperator and allUsersSettings are taken as they come, null included.
            pApp.keyOperatorInfo = ss.keyOperator;
            pApp.appSettings = ss.allUsersSettings;
            
            // The user list is rebuilt user by user through AddUser. A null list leaves no users.
            pApp.users = new Users();
            if (ss.userList != null)
            {
                foreach (User user in ss.userList)
                {
                    pApp.users.AddUser(user);
                }
            }

            // A null preset list keeps the presets that were already loaded.
            if (ss.presetList != null)
            {
                pApp.presets.PresetsList = ss.presetList;
            }

            // The folder tree arrives as binary-formatted bytes. With no bytes, the current
            // treeList stays; bytes that fail to deserialize give an empty list.
            if (ss.folderTree != null)
            {
                try
                {
                    BinaryFormatter binaryFormatter = new BinaryFormatter();
                    // The binder decides which types the formatter may create while it reads the
                    // tree.
                    binaryFormatter.Binder = new MyTreeNodeBinder();
                    Stream modelStream = new MemoryStream(ss.folderTree);
                    treeList = (List<MyTreeNode<string>>)binaryFormatter.Deserialize(modelStream);
                }
                catch
                { 
                    treeList = new List<MyTreeNode<string>>();
                }
            }
        }

        /// <summary>
        /// Reads the data from the controller through OpenClient, showing a wait cursor. The
        /// delete-preset list is cleared and settingsViewData replaced before the attempt, whatever
        /// its outcome. The cursor is reset after OpenClient returns, whether it succeeded or not.
        /// </summary>
        void OnDownloadFromMFPButton(object sender, RoutedEventArgs e)
        {
            settingsViewData = new SettingsViewData();
            pApp.ClearDeletePresetList();
            Mouse.OverrideCursor = Cursors.Wait;

            if (OpenClient(true,true))
            {
                fileNameText.Text = "";
               
                BuildLHSMenu();
                // Called after BuildLHSMenu here. The AIO source makes the send button visible.
                SetInfoHasBeenRead(true, InfoSource.INFO_SOURCE_AIO);
            }
            
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Logging off hides both controller buttons. Logging on shows the read button, and shows
        /// the send button only when the current data came from a file.
        /// </summary>
        void SetLoggedOn(bool logoOn)
        {
            if (logoOn)
            {
                getInfoFromMFPSystemButton.Visibility = Visibility.Visible;
                if (infoSource == InfoSource.INFO_SOURCE_FILE)
                {
                    syncButton.Visibility = Visibility.Visible;
                }
            }
            else
            {
                syncButton.Visibility = Visibility.Collapsed;
                getInfoFromMFPSystemButton.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Whether settings data is loaded; only SetInfoHasBeenRead writes it.
        /// </summary>
        bool infoHasBeenRead = false;

        /// <summary>
        /// Keeps the save button in step with whether data is loaded, and shows the send button
        /// after a read from the AIO source. A call with read set to false hides the save button
        /// and leaves the send button as it is. The file label is filled only for a file source
        /// with a name; infoSource is stored last.
        /// </summary>
        void SetInfoHasBeenRead(bool read, InfoSource inSource,string fileName=null)
        {
            infoHasBeenRead = read;
            if (!infoHasBeenRead)
            {
                saveToFileButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                saveToFileButton.Visibility = Visibility.Visible;
                if (inSource == InfoSource.INFO_SOURCE_AIO)
                {
                    syncButton.Visibility = Visibility.Visible;
                }
            }

            if (inSource == InfoSource.INFO_SOURCE_FILE)
            {
                if (fileName != null)
                {
                    fileNameText.Text = MelmeNex.Properties.Resources.FileString + ": " + fileName;
                }
                else
                {
                    fileNameText.Text = "";
                }
            }
            else
            {
                fileNameText.Text = "";
            }

            infoSource = inSource;
        }

        /// <summary>
        /// Refreshes settingsViewData through Init and adds the settings rows to menu1 on the first
        /// call only. It then puts a new empty ListMenuView in menu2 and slides it in through the
        /// back handler.
        /// </summary>
        void BuildLHSMenu()
        {
            settingsViewData.Init();
            if (!bSettingViewBuilt)
            {
                menu1.title.Visibility = Visibility.Visible;
                menu1.contentControl1.Visibility = Visibility.Visible;
                BuildSettingsView();
                bSettingViewBuilt = true;
            }

            menu2 = new ListMenuView();
            OnBackButtonToMenu2(null, null);
        }

        /// <summary>
        /// The data being edited, as a settings file and the offsite send hold it.
        /// </summary>
        SaveSettings GetCurrentSettings()
        {
            SaveSettings ss = new SaveSettings();
            // noOfUsers is the count of the same list that goes into userList; this method sets no
            // folderTree.
            ss.userList = pApp.users.usersList;
            ss.noOfUsers = pApp.users.usersList.Count;
            ss.allUsersSettings = pApp.appSettings;
            ss.presetList = pApp.presets.PresetsList;
            ss.keyOperator = pApp.keyOperatorInfo;
            return ss;
        }

        /// <summary>
        /// Writes the current data as plain XML; FileMode.Create replaces any existing file. Any
        /// error returns false with no message, and the caller shows the message.
        /// </summary>
        bool SaveSettingstoDisk(string filePath)
        {
            bool bRC = false;

            try
            {
                SaveSettings ss = GetCurrentSettings();

                using (FileStream fs = new FileStream(filePath, FileMode.Create))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(SaveSettings));
                    serializer.Serialize(fs, ss);
                    bRC = true;
                }
            }
            catch
            {
                
            }
            return bRC;
       }

        /// <summary>
        /// Asks the user where to write and reports a failed write; cancelling the dialog does
        /// nothing.
        /// </summary>
        void OnSavetoDiskButton(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Text files (*.mfpSettings)|*.mfpSettings";

            bool? result = dlg.ShowDialog();

            if (result == true)
            {
                if (!SaveSettingstoDisk(dlg.FileName))
                {
                    MessageBox.Show(MelmeNex.Properties.Resources.DataTransferFailedString);
                }
            }
        }

        void OnLogonButton(object sender, RoutedEventArgs e)
        {
            // adminSettings.remoteAdminIsLAN chooses between the LAN log-on and the offsite system
            // list.
            if(adminSettings.remoteAdminIsLAN)
            {
                LANLogOn(true);
            }
            else
            {
                OffsiteLogOn();
            }
        }

        /// <summary>
        /// Lets the user pick an offsite system, checks that its folder can be reached, then reads
        /// that system's encrypted bundle through ReadFile as the AIO source. The system name is
        /// kept and shown only when the read succeeds.
        /// </summary>
        internal void OffsiteLogOn()
        {
            RemoteMFPSystemListDia dia = new RemoteMFPSystemListDia();

            bool? bOK = dia.ShowDialog();
            
            if (bOK.HasValue && bOK.Value)
            {
                // From here on, bOK is reused as the flag for whether the settings file location
                // can be reached.
                bOK = false;

                if (!String.IsNullOrWhiteSpace(dia.selectedSystem) )
                {
                    // For example, a serverPath of S and the system Sys1 give
                    // S\Sys1\fromController\savesettingsdata.indat.
                    string settingsFile = dia.serverPath +"\\"+dia.selectedSystem + "\\fromController\\savesettingsdata.indat";

                    // With a network folder, the share is connected using the stored credentials,
                    // with the password decrypted by SecString, and the file itself isn't checked.
                    // Otherwise, File.Exists must find the file.
                    if (adminSettings.remoteAdminUseNetworkFolder)
                    {
                        ConnectToSharedFolder nasConnection = new ConnectToSharedFolder();
                        if (nasConnection.Connect(dia.serverPath, adminSettings.remoteAdminFolderCredenatialsName, SecString.Decrypt(adminSettings.remoteAdminFolderCredentialsPasswordSec), adminSettings.remoteAdminFolderCredentialsFolderDomain))
                        {
                            bOK = true;
                        }
                    }
                    else if (File.Exists(settingsFile))
                    {
                        bOK = true;
                    }

                    if( (bool)bOK )
                    {
                        if (ReadFile(settingsFile, InfoSource.INFO_SOURCE_AIO,true))
                        {
                            offsiteSelectedSystem = dia.selectedSystem;
                            mfpSytemIP.Text = MelmeNex.Properties.Resources.MFPSystemControllerString + ": " + dia.selectedSystem;
                        }
                    }
                }
            }            
        }

        /// <summary>
        /// Makes sure the settings folder exists, then replaces the default adminSettings with the
        /// saved ones when the file reads. Any error leaves the defaults in place.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            settingsFolder = GetSettingsFolder();
            try
            {
                Directory.CreateDirectory(settingsFolder);

                string settingsFile = GetSettingFileName();

                AdminAppSettings tempAdminSettings = ReadAdminSettings(settingsFile);
                if (tempAdminSettings != null)
                {
                    adminSettings = tempAdminSettings;
                }

            }
            catch
            { 
            }
        }

        /// <summary>
        /// Returns null for a missing file or for any read, decrypt or XML error, so callers test
        /// the result for null instead of catching exceptions.
        /// </summary>
        AdminAppSettings ReadAdminSettings(string fileName, bool isEncrypted = false)
        {
            try
            {
                if (File.Exists(fileName))
                {
                    using (FileStream fs = new FileStream(fileName, FileMode.Open))
                    {
                        Stream stream = fs;
                        MemoryStream ms = null;

                        // Encrypted files are decrypted into memory with adminPassword and
                        // deserialized from there.
                        if (isEncrypted)
                        {
                            ms = new MemoryStream();
                            stream = ms;
                            EncryptStream.Decrypt(fs, ms, adminPassword);
                        }
                        XmlSerializer serializer = new XmlSerializer(typeof(AdminAppSettings));
                        return (AdminAppSettings)serializer.Deserialize(stream);
                    }
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes adminSettings to the settings file, replacing its contents. When encrypt is true,
        /// the XML is built in memory first and then encrypted into the file with adminPassword.
        /// Any failure shows the data-transfer-failed message.
        /// </summary>
        void SaveAdminSetting(bool encrypt = false)
        {
            try
            {
                string settingsFile = GetSettingFileName();

                if (!String.IsNullOrEmpty(settingsFile) && adminSettings != null)
                {
                    
                    MemoryStream ms = null;

                    using (FileStream fs = new FileStream(settingsFile, FileMode.Create))
                    {
                        Stream stream = fs;

                        if (encrypt)
                        {
                            ms = new MemoryStream();
                            stream = ms;
                        }

                        XmlSerializer serializer = new XmlSerializer(typeof(AdminAppSettings));
                        serializer.Serialize(stream, adminSettings);

                        if (encrypt)
                        {
                            EncryptStream.Encrypt(ms, fs, adminPassword);
                        }
                    }
                }
            }
            catch
            {
                MessageBox.Show(MelmeNex.Properties.Resources.DataTransferFailedString);
            }
        }

        /// <summary>
        /// Full path of the admin settings file inside GetSettingsFolder. The constructor,
        /// Window_Loaded and SaveAdminSetting all go through it.
        /// </summary>
        string GetSettingFileName()
        {
            return Path.Combine(GetSettingsFolder(), "MFPADmin.xml");
        }

        /// <summary>
        /// A folder under the machine-wide common application data folder, so every user account on
        /// the machine gets the same path.
        /// </summary>
        string GetSettingsFolder()
        {
            return Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZendaRio_MFP6_Admin");
        }

        void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adds the six left-hand rows. A click runs each row's handlers in the order they were
        /// added, so OnPresetsButton runs before OnStackItemSelected, while the other rows mark
        /// themselves selected first. The last three titles are bound to settingsViewData and
        /// follow its text; the first three are fixed resource strings.
        /// </summary>
        void BuildSettingsView()
        {
            MenuSelection ms = new MenuSelection();
            ms.title.Text = MelmeNex.Properties.Resources.ProgramPreferencesString;
            ms.hitButton.Click += OnStackItemSelected;
            ms.hitButton.Click += OnProgramPreferences;
            menu1.scrollerPanel.Children.Add(ms);

            ms = new MenuSelection();
            ms.title.Text = MelmeNex.Properties.Resources.PrinterSettingsString;
            ms.hitButton.Click += OnStackItemSelected;
            ms.hitButton.Click += OnPrinterSettings;
            menu1.scrollerPanel.Children.Add(ms);

            ms = new MenuSelection();
            ms.title.Text = MelmeNex.Properties.Resources.ScannerSettingsString;
            ms.hitButton.Click += OnStackItemSelected;
            ms.hitButton.Click += OnScanSettings;
            menu1.scrollerPanel.Children.Add(ms);

            ms = new MenuSelection();
            BindTextBlock(ms.title, "fileSettingsStr");
            ms.hitButton.Click += OnStackItemSelected;
            ms.hitButton.Click += OnFileSettings;
            menu1.scrollerPanel.Children.Add(ms);

            ms = new MenuSelection();
            BindTextBlock(ms.title, "presetStr");
            ms.hitButton.Click += OnPresetsButton;
            ms.hitButton.Click += OnStackItemSelected;
            menu1.scrollerPanel.Children.Add(ms);

            ms = new MenuSelection();
            BindTextBlock(ms.title, "systemAdminString");
            ms.hitButton.Click += OnStackItemSelected;
            ms.hitButton.Click += OnSystemAdmin;
            menu1.scrollerPanel.Children.Add(ms);
        }

        /// <summary>
        /// Builds a new menu2 with edit, delete and set-default rows and shows it directly, without
        /// a slide. The edit and delete rows carry the clicked row's dataTextStr forward.
        /// </summary>
        void OnPresetsButton(object sender, RoutedEventArgs e)
        {
            menu2 = new ListMenuView("PRESETS");
            ListMenuView lv = menu2 as ListMenuView;
            lv.title.Text = MelmeNex.Properties.Resources.PresetsString;
            MenuSelection sender_ms = GetMenuSelectionFromButton(sender);
            MenuSelection ms;

            #region ModifyPreset
            ms = new MenuSelection();
            ms.dataTextStr = sender_ms.dataTextStr;
            ms.title.Text = MelmeNex.Properties.Resources.EditPresetString;
            ms.hitButton.Click += OnEditPresetSelected;
            ms.hitButton.Click += OnStackItemSelected;
            ms.OnwardArrow.Visibility = Visibility.Visible;
            lv.scrollerPanel.Children.Add(ms);
            #endregion

            #region DeletePreset
            ms = new MenuSelection();
            ms.dataTextStr = sender_ms.dataTextStr;
            ms.title.Text = MelmeNex.Properties.Resources.DeleteUserPresetString;
            ms.hitButton.Click += OnDeletePresetSelected;
            ms.hitButton.Click += OnStackItemSelected;
            ms.OnwardArrow.Visibility = Visibility.Visible;
            lv.scrollerPanel.Children.Add(ms);
            #endregion

            #region ModifyDefaultPreset
            ms = new MenuSelection();
            ms.title.Text = MelmeNex.Properties.Resources.SetDefaultPresetsString;
            ms.OnwardArrow.Visibility = Visibility.Visible;
            ms.hitButton.Click += OnStackItemSelected;
            ms.hitButton.Click += OnSetDefaultPresetsSelected;
            lv.scrollerPanel.Children.Add(ms);
            #endregion

            menuSlide.SetFirstMenu(menu2);
        }

        /// <summary>
        /// Tags the clicked row with its action, then reuses OnPresetFunctionTypeSelected, which
        /// reads the tag back from the same row through sender.
        /// </summary>
        void OnSetDefaultPresetsSelected(object sender, RoutedEventArgs e)
        {
            GetMenuSelectionFromButton(sender).dataTextStr2 = "SET_DEFAULT";
            OnPresetFunctionTypeSelected(sender, null);
        }

        /// <summary>
        /// Same path as OnSetDefaultPresetsSelected, with the DELETE tag.
        /// </summary>
        void OnDeletePresetSelected(object sender, RoutedEventArgs e)
        {
            GetMenuSelectionFromButton(sender).dataTextStr2 = "DELETE";
            OnPresetFunctionTypeSelected(sender, null );
        }

        /// <summary>
        /// Same path with the EDIT tag. The tag is set before OnStackItemSelected runs, because
        /// this handler was added first.
        /// </summary>
        void OnEditPresetSelected(object sender, RoutedEventArgs e)
        {
            GetMenuSelectionFromButton(sender).dataTextStr2 = "EDIT";
            OnPresetFunctionTypeSelected(sender, null);
        }

        /// <summary>
        /// Builds a new menu3 listing four preset groups and slides it in. Each row's dataTextStr
        /// names the group, and dataTextStr2 carries the action from the clicked row; choosing
        /// Delete and then the scan row hands SCAN and DELETE to OnEditPresetTypeSelected. A new
        /// menu3 is made each time, so handlers never pile up on an old page.
        /// </summary>
        void OnPresetFunctionTypeSelected(object sender, RoutedEventArgs e)
        {
            menu3 = new ListMenuView("PRESETS");
            MenuSelection sender_ms = GetMenuSelectionFromButton(sender);
            ListMenuView lv = menu3 as ListMenuView;
            lv.BackButton.Visibility = Visibility.Visible;
            // Back returns to the menu2 page that holds the action rows.
            lv.BackButton.hitButton.Click += OnBackButtonToMenu2;
            lv.title.Text = MelmeNex.Properties.Resources.SelectPresetGroupString;

            MenuSelection ms;

            #region CopyPreset
            ms = new MenuSelection();
            ms.title.Text = MelmeNex.Properties.Resources.CopyPresetsString;
            ms.OnwardArrow.Visibility = Visibility.Visible;
            ms.hitButton.Click += OnEditPresetTypeSelected;
            ms.hitButton.Click += OnStackItemSelected;
            ms.dataTextStr = "COPY";
            ms.dataTextStr2 = sender_ms.dataTextStr2;
            lv.scrollerPanel.Children.Add(ms);
            #endregion

            #region ScanPreset
            ms = new MenuSelection();
            ms.title.Text = MelmeNex.Properties.Resources.ScanPresetsString;
            ms.OnwardArrow.Visibility = Visibility.Visible;
            ms.dataTextStr = "SCAN";
            ms.dataTextStr2 = sender_ms.dataTextStr2;
            ms.hitButton.Click += OnEditPresetTypeSelected;
            ms.hitButton.Click += OnStackItemSelected;
            lv.scrollerPanel.Children.Add(ms);
            #endregion

            #region ArchivePreset
            ms = new MenuSelection();
            ms.title.Text = MelmeNex.Properties.Resources.CopyandArchivePresetsString;
            ms.OnwardArrow.Visibility = Visibility.Visible;
            ms.dataTextStr = "ARCHIVE";
            ms.dataTextStr2 = sender_ms.dataTextStr2;
            ms.hitButton.Click += OnEditPresetTypeSelected;
            ms.hitButton.Click += OnStackItemSelected;
            lv.scrollerPanel.Children.Add(ms);
            #endregion

            #region LongScanPreset
            ms = new MenuSelection();
            ms.title.Text = MelmeNex.Properties.Resources.LongScanPresetsString;
            ms.OnwardArrow.Visibility = Visibility.Visible;
            ms.dataTextStr = "LONGSCAN";
            ms.dataTextStr2 = sender_ms.dataTextStr2;
            ms.hitButton.Click += OnEditPresetTypeSelected;
            ms.hitButton.Click += OnStackItemSelected;
            lv.scrollerPanel.Children.Add(ms);
            #endregion

            SlideLeft(menu3);
        }

        /// <summary>
        /// Stores the log-on details. adminPassword later also serves as the EncryptStream password
        /// for the encrypted reads and writes.
        /// </summary>
        internal void SetClientCredentials(string user, string password, string ip, string port)
        {
            adminName = user;
            adminPassword = password;
            ipAddress = ip;
            this.port = port;
        }

        /// <summary>
        /// The menu row whose hit button sent the click.
        /// </summary>
        MenuSelection GetMenuSelectionFromButton(object sender)
        {
            // Walks up the logical tree from the clicked button, and returns null when no
            // MenuSelection is an ancestor.
            DependencyObject element = sender as DependencyObject;
            while (element != null && !(element is MenuSelection))
            {
                element = LogicalTreeHelper.GetParent(element);
            }
            return element as MenuSelection;
        }

        /// <summary>
        /// Marks the clicked row as chosen and the other rows of its panel as not.
        /// </summary>
        void OnStackItemSelected(object sender, RoutedEventArgs e)
        {
            // A sender outside any row changes nothing.
            MenuSelection clicked = GetMenuSelectionFromButton(sender);
            if (clicked == null)
                return;
            // Only rows in the same Panel are cleared, so each panel keeps at most one selected
            // row. Children of other types are skipped.
            Panel panel = clicked.Parent as Panel;
            if (panel != null)
            {
                foreach (UIElement child in panel.Children)
                {
                    MenuSelection row = child as MenuSelection;
                    if (row != null)
                        row.selected = false;
                }
            }
            clicked.selected = true;
        }

        /// <summary>
        /// Pages move through menuSlide, with storyBoardComplete passed as the handler for the end
        /// of the animation.
        /// </summary>
        void SlideLeft(UserControl page)
        {
            menuSlide.SlideLeft(page, storyBoardComplete);
        }

        /// <summary>
        /// BuildLHSMenu also calls this with null arguments to show the new menu2.
        /// </summary>
        void OnBackButtonToMenu2(object sender, RoutedEventArgs e)
        {
            menuSlide.SlideRight(menu2, storyBoardComplete);
        }

        void OnBackButtonToMenu3(object sender, RoutedEventArgs e)
        {
            menuSlide.SlideRight(menu3, storyBoardComplete);
        }

        void OnBackButtonToMenu4(object sender, RoutedEventArgs e)
        {
            menuSlide.SlideRight(menu4, storyBoardComplete);
        }

        void OnBackButtonToMenu5(object sender, RoutedEventArgs e)
        {
            menuSlide.SlideRight(menu5, storyBoardComplete);
        }

        /// <summary>
        /// Binds one way to a property of whichever settingsViewData instance is current at the
        /// call. Replacing the field later doesn't move bindings that already exist.
        /// </summary>
        void BindTextBlock(TextBlock textBlock, string path)
        {
            Binding binding = new Binding(path) { Source = settingsViewData, Mode = BindingMode.OneWay };
            textBlock.SetBinding(TextBlock.TextProperty, binding);
        }

        /// <summary>
        /// Same one-way binding, but for Visibility. With no converter, the source property has to
        /// yield a Visibility value.
        /// </summary>
        void BindUserControlVisability(UserControl control, string path)
        {
            Binding binding = new Binding(path) { Source = settingsViewData, Mode = BindingMode.OneWay };
            control.SetBinding(UIElement.VisibilityProperty, binding);
        }
    }
}
