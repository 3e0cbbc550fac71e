/*
 * Edits the remote management location held in the main window's adminSettings: LAN, or offsite
 * with either a network server folder (server, sub folder, user, password, domain) or a local
 * folder. The constructor loads the stored values, then replays the LAN or offsite radio handler
 * so the visible sections match them. After that, the radio buttons, the server/local switch and
 * the folder picker update bUseLAN, bUseRemoteServerDrive and remoteServerLocalFolder. Nothing is
 * written to adminSettings until OK passes validation, and afterwards a caller can ask
 * ResetInterfaceRequired whether the LAN/offsite choice differs from the one the dialog opened
 * with.
 */
using System.Windows;

namespace MelmeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for RemoteAdminConfigFolderDia.xaml
    /// </summary>
    public partial class RemoteAdminConfigFolderDia : Window
    {
        private App pApp;
        /// <summary>
        /// True when the offsite location is a network server folder and false when it is a local
        /// folder; it follows the on state of useLocalDriveSwitch and decides which branch
        /// OnOkClick validates and saves.
        /// </summary>
        private bool bUseRemoteServerDrive;
        /// <summary>
        /// Current LAN/offsite choice, set by the radio handlers; true means LAN.
        /// </summary>
        private bool bUseLAN;
        /// <summary>
        /// The stored LAN choice at opening, kept so ResetInterfaceRequired can tell whether the
        /// choice changed while the dialog was open.
        /// </summary>
        private bool iniatialUseLan;
        /// <summary>
        /// Local folder chosen in the picker; it is held here and only copied to adminSettings when
        /// OK saves the offsite local mode.
        /// </summary>
        private string remoteServerLocalFolder;

        public RemoteAdminConfigFolderDia()
        {
            pApp = (App)App.Current;
            // Defaults only; both flags are overwritten from adminSettings further down the
            // constructor.
            bUseRemoteServerDrive = true;
            bUseLAN = true;
            InitializeComponent();

            okStack.okButton.hitButton.Click += OnOkClick;
            okStack.okButton.hitButton.IsDefault = true;
            okStack.cancelButton.hitButton.Click += OnCancelClick;

            title.Text = MelmeNex.Properties.Resources.RemoteManagementString;
            Server.title.Text = MelmeNex.Properties.Resources.ServerString;
            ServerDirectory.title.Text = MelmeNex.Properties.Resources.SubFolderString;
            UserServerName.title.Text = MelmeNex.Properties.Resources.UserString;
            UserServerPassword.title.Text = MelmeNex.Properties.Resources.PasswordString;
            Domain.title.Text = MelmeNex.Properties.Resources.DomainString;
            LANRadio.title.Text = MelmeNex.Properties.Resources.LANString;
            OffsiteRadio.title.Text = MelmeNex.Properties.Resources.OffsiteString;
            
            LANRadio.hitButton.Click += new RoutedEventHandler(OnLANButton);
            OffsiteRadio.hitButton.Click += new RoutedEventHandler(OnOffsiteButton);

            OffsiteRadio.Selected.Visibility = Visibility.Visible;

            //server
            var fontsize = 20;
            Server.tBox.FontSize = fontsize;
            ServerDirectory.tBox.FontSize = fontsize;
            UserServerName.tBox.FontSize = fontsize;
            UserServerPassword.tBox.FontSize = fontsize;
            Domain.tBox.FontSize = fontsize;

            var mainWindow = (MainWindow)Application.Current.MainWindow;

            Server.tBox.Text = mainWindow.adminSettings.remoteAdminNetworkFolderServerName;
            ServerDirectory.tBox.Text = mainWindow.adminSettings.remoteAdminNetworkFolderSubFolderName;
            UserServerName.tBox.Text = mainWindow.adminSettings.remoteAdminFolderCredenatialsName;
            // The password is kept in settings as a SecString value and decrypted here for the
            // password box; OnOkClick encrypts it again on save.
            UserServerPassword.tBox.Password = SecString.Decrypt(mainWindow.adminSettings.remoteAdminFolderCredentialsPasswordSec);
            Domain.tBox.Text = mainWindow.adminSettings.remoteAdminFolderCredentialsFolderDomain;
            // Loaded before the radio handler is replayed below, because OnOffsiteButton uses this
            // flag to set the switch and choose which section shows.
            bUseRemoteServerDrive = mainWindow.adminSettings.remoteAdminUseNetworkFolder;
            
            bUseLAN = mainWindow.adminSettings.remoteAdminIsLAN;
            iniatialUseLan = bUseLAN;
            // The handlers ignore sender and args, so calling them with null applies the stored
            // choice to the radio marks and sections exactly as a click would.
            if (bUseLAN)
            {
                OnLANButton(null, null);
            }
            else
            {
                OnOffsiteButton(null, null);
            }

            LANRadio.hitButton.Click += new RoutedEventHandler(OnLANButton);
            OffsiteRadio.hitButton.Click += new RoutedEventHandler(OnOffsiteButton);
            
            useLocalDriveSwitch.hitButton.Click += OnLocalDriveSwitch;

            // Starts from the stored folder so OK can save it unchanged if the picker is never
            // used.
            remoteServerLocalFolder = mainWindow.adminSettings.remoteAdminFolderLocalFolder;
            LocalDriveSection.title.Text = MelmeNex.Properties.Resources.FolderString + ": " + mainWindow.adminSettings.remoteAdminFolderLocalFolder; 
            LocalDriveSection.OnwardArrow.Visibility = Visibility.Visible;
            LocalDriveSection.hitButton.Click += new RoutedEventHandler(OnLocalFolderSelection);

            useLocalDriveSwitch.title.Text = MelmeNex.Properties.Resources.MFPSystemFolderLocationString + ": ";
            useLocalDriveSwitch.SetOnOffText(MelmeNex.Properties.Resources.ServerString, 
                                             MelmeNex.Properties.Resources.LocalString);
            // Set from the stored network-folder flag, the same value bUseRemoteServerDrive was
            // loaded from, so the switch and the flag start in agreement.
            useLocalDriveSwitch.SetSwitch(mainWindow.adminSettings.remoteAdminUseNetworkFolder);
        }

        /// <summary>
        /// Returns true when the LAN/offsite choice now differs from the one at opening: opened as
        /// LAN (true) and Offsite clicked (false) gives true. Changing only the server/local switch
        /// or the text fields gives false.
        /// </summary>
        internal bool ResetInterfaceRequired()
        {
            return iniatialUseLan == bUseLAN ? false : true;
        }

        private void OnLocalFolderSelection(object sender, RoutedEventArgs e)
        {
            // Uses the Windows Forms folder picker; on any result other than OK, the previous path
            // and label stay as they were.
            var dlg = new System.Windows.Forms.FolderBrowserDialog();
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                remoteServerLocalFolder = dlg.SelectedPath;
                LocalDriveSection.title.Text = MelmeNex.Properties.Resources.FolderString + ": " + dlg.SelectedPath;
            }
        }

        private void OnLocalDriveSwitch(object sender, RoutedEventArgs e)
        {
            // Reads the switch after its click: on selects the server folder section and off
            // selects the local folder row.
            bUseRemoteServerDrive = useLocalDriveSwitch.onSwitch.on;
            SetServerStackUI(bUseRemoteServerDrive);

        }

        private void OnOffsiteButton(object sender, RoutedEventArgs e)
        {
            bUseLAN = false;
            SetRemoteLocationUI(false);
            // LAN mode collapses the switch's sections, so going offsite re-syncs the switch and
            // the server/local sections with the kept bUseRemoteServerDrive.
            SetRemoteLocationSwitch(bUseRemoteServerDrive);
        }

        private void OnLANButton(object sender, RoutedEventArgs e)
        {
            bUseLAN = true;
            SetRemoteLocationUI(true);
        }

        /// <summary>
        /// Sets the radio marks. LAN collapses the server stack, the local folder row and the
        /// switch, while offsite only shows the switch and leaves the two sections to
        /// SetServerStackUI.
        /// </summary>
        private void SetRemoteLocationUI(bool remoteAdminIsLAN)
        {
            if (remoteAdminIsLAN)
            {
                LANRadio.Selected.Visibility = Visibility.Visible;
                OffsiteRadio.Selected.Visibility = Visibility.Hidden;
                ServerFolderStack.Visibility = Visibility.Collapsed;
                LocalDriveSection.Visibility = Visibility.Collapsed;
                useLocalDriveSwitch.Visibility = Visibility.Collapsed;
            }
            else
            {
                LANRadio.Selected.Visibility = Visibility.Hidden;
                OffsiteRadio.Selected.Visibility = Visibility.Visible;
                useLocalDriveSwitch.Visibility = Visibility.Visible;
            }

        }

        private void SetRemoteLocationSwitch(bool on)
        {
            useLocalDriveSwitch.SetSwitch(on);
            SetServerStackUI(on);
        }

        /// <summary>
        /// Shows exactly one of the two: the server fields stack or the local folder row.
        /// </summary>
        private void SetServerStackUI(bool serverStackOn)
        {
            if (serverStackOn)
            {
                ServerFolderStack.Visibility = Visibility.Visible;
                LocalDriveSection.Visibility = Visibility.Collapsed;
            }
            else
            {
                ServerFolderStack.Visibility = Visibility.Collapsed;
                LocalDriveSection.Visibility = Visibility.Visible;
            }
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        /// <summary>
        /// Validates and saves according to the mode; any failed check shows a message and returns,
        /// leaving the dialog open and adminSettings unchanged.
        /// </summary>
        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            var mainWindow = (MainWindow)Application.Current.MainWindow;


            // Offsite with a server folder: the server name and sub folder are required, then all
            // server fields and both flags are saved.
            if (bUseLAN == false)
            {
                if (bUseRemoteServerDrive == true)
                {
                    if (Server.tBox.Text == "")
                    {
                        MessageBox.Show(MelmeNex.Properties.Resources.ErrorEmptyServerNameString, null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }

                    if (string.IsNullOrWhiteSpace(ServerDirectory.tBox.Text))
                    {
                        MessageBox.Show(MelmeNex.Properties.Resources.ErrorEmptySubFolderNameString, null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }

                    mainWindow.adminSettings.remoteAdminNetworkFolderServerName = Server.tBox.Text;
                    mainWindow.adminSettings.remoteAdminNetworkFolderSubFolderName = ServerDirectory.tBox.Text;
                    mainWindow.adminSettings.remoteAdminFolderCredenatialsName = UserServerName.tBox.Text;
                    // Stores the password box value through SecString.Encrypt, the counterpart of
                    // the Decrypt used when loading.
                    mainWindow.adminSettings.remoteAdminFolderCredentialsPasswordSec = SecString.Encrypt(UserServerPassword.tBox.Password);
                    mainWindow.adminSettings.remoteAdminFolderCredentialsFolderDomain = Domain.tBox.Text;

                    mainWindow.adminSettings.remoteAdminIsLAN = false;
                    mainWindow.adminSettings.remoteAdminUseNetworkFolder = true;
                }
                else
                {
                    // Offsite with a local folder: a folder must have been set, and the server
                    // fields in adminSettings keep their stored values.
                    if (string.IsNullOrWhiteSpace(remoteServerLocalFolder))
                    {
                        MessageBox.Show(MelmeNex.Properties.Resources.ErrorString + ": " + MelmeNex.Properties.Resources.MFPSystemFolderLocationString, null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                        return;
                    }

                    mainWindow.adminSettings.remoteAdminIsLAN = false;
                    mainWindow.adminSettings.remoteAdminUseNetworkFolder = false;
                    mainWindow.adminSettings.remoteAdminFolderLocalFolder = remoteServerLocalFolder;
                }
            }
            else
            {
                // LAN saves only this flag; remoteAdminUseNetworkFolder, the server fields and the
                // local folder keep their stored values.
                mainWindow.adminSettings.remoteAdminIsLAN = true;
            }

            DialogResult = true;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Centres the window horizontally on the primary screen: a 1920 wide screen and an 800
            // wide window give Left = 960 - 400 = 560. Top is left unchanged.
            Left = (System.Windows.SystemParameters.PrimaryScreenWidth / 2) - (this.Width / 2);
        }

        private void Server_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
