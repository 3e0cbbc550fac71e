/*
 * Edits one of two server folder setting groups in the app settings, chosen by the string passed
 * to the constructor: the automatic updates server or the remote management network folder. The
 * constructor loads the chosen group into the text boxes, leaves the password box empty and
 * disabled, and hides the test connection button. OnOkClick requires a server name and sub folder,
 * then writes the fields back to the same group. The password is encrypted and saved only if
 * Change Password enabled its box; otherwise the stored password is kept.
 */
using System.Windows;

namespace MelmeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for RemoteUpdatesConfigFolderDia.xaml
    /// </summary>
    public partial class RemoteUpdatesConfigFolderDia : Window
    {
        /// <summary>
        /// Selects which settings group the dialog reads and writes.
        /// </summary>
        private enum SERVER_DIALOG_TYPE
        {
            RemoteAdminConfigDia,
            remoteAutoUpatesDia
        }

        private App pApp;
        /// <summary>
        /// Defaults to the automatic updates group.
        /// </summary>
        SERVER_DIALOG_TYPE type = SERVER_DIALOG_TYPE.remoteAutoUpatesDia;
        public RemoteUpdatesConfigFolderDia(string diaTypeStr)
        {
            pApp = (App)App.Current;

            InitializeComponent();

            // Only the exact, case-sensitive string "remote admin" selects the remote management
            // group; any other value, including null, keeps automatic updates.
            if (diaTypeStr == "remote admin")
            {
                type = SERVER_DIALOG_TYPE.RemoteAdminConfigDia;
            }

            okStack.okButton.hitButton.Click += OnOkClick;
            okStack.okButton.hitButton.IsDefault = true;
            okStack.cancelButton.hitButton.Click += OnCancelClick;

            //server
            Server.title.Text = MelmeNex.Properties.Resources.ServerString;
            ServerDirectory.title.Text = MelmeNex.Properties.Resources.SubFolderString;
            UserServerName.title.Text = MelmeNex.Properties.Resources.UserString;
            UserServerPassword.title.Text = MelmeNex.Properties.Resources.PasswordString;
            Domain.title.Text = MelmeNex.Properties.Resources.DomainString;
            PasswordButton.title.Text = MelmeNex.Properties.Resources.ChangePasswordString;
            PasswordButton.hitButton.Click += OnChangePasswordButton;
            // The password box is never filled from settings, so it starts disabled; saving it
            // while empty would otherwise overwrite the stored password.
            UserServerPassword.IsEnabled = false;

            var fontsize = 20;
            Server.tBox.FontSize = fontsize;
            ServerDirectory.tBox.FontSize = fontsize;
            UserServerName.tBox.FontSize = fontsize;
            UserServerPassword.tBox.FontSize = fontsize;
            Domain.tBox.FontSize = fontsize;

            if (type == SERVER_DIALOG_TYPE.remoteAutoUpatesDia)
            {
                title.Text = MelmeNex.Properties.Resources.AutomaticUpdatesLocationString;
                Server.tBox.Text = pApp.appSettings.updateServerName;
                ServerDirectory.tBox.Text = pApp.appSettings.updateServerFolder;
                UserServerName.tBox.Text = pApp.appSettings.updateServerCredenatialsName;
                Domain.tBox.Text = pApp.appSettings.updateServerCredentialsDomain;
            }
            
            if(type == SERVER_DIALOG_TYPE.RemoteAdminConfigDia)
            {
                title.Text = MelmeNex.Properties.Resources.RemoteManagementLocationString;
                Server.tBox.Text = pApp.appSettings.remoteAdminNetworkFolderServerName;
                ServerDirectory.tBox.Text = pApp.appSettings.remoteAdminNetworkFolderSubFolderName;
                UserServerName.tBox.Text = pApp.appSettings.remoteAdminFolderCredenatialsName;
                Domain.tBox.Text = pApp.appSettings.remoteAdminFolderCredentialsFolderDomain;
            }

            TestConnectionButton.Visibility = Visibility.Collapsed;

        }

        /// <summary>
        /// Enabling is one-way within this dialog; once enabled, OK saves whatever the box holds,
        /// even an empty password.
        /// </summary>
        private void OnChangePasswordButton(object sender, RoutedEventArgs e)
        {
            UserServerPassword.IsEnabled = true;
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            // Both checks run before anything is written, so a rejected OK leaves the settings
            // untouched and the dialog open.
            if(Server.tBox.Text == "")
            {
                MessageBox.Show(MelmeNex.Properties.Resources.ErrorEmptyServerNameString);
                return;
            }

            if (string.IsNullOrWhiteSpace(ServerDirectory.tBox.Text))
            {
                MessageBox.Show(MelmeNex.Properties.Resources.ErrorEmptySubFolderNameString);
                return;
            }

            // Writes back to the same group the constructor loaded, chosen by type.
            if (type == SERVER_DIALOG_TYPE.remoteAutoUpatesDia)
            {
                pApp.appSettings.updateServerName = Server.tBox.Text;
                pApp.appSettings.updateServerFolder = ServerDirectory.tBox.Text;
                pApp.appSettings.updateServerCredenatialsName = UserServerName.tBox.Text;

                if(UserServerPassword.IsEnabled)
                {
                    pApp.appSettings.updateServerCredentialsPasswordSec = SecString.Encrypt(UserServerPassword.tBox.Password);
                }

                pApp.appSettings.updateServerCredentialsDomain = Domain.tBox.Text;
            }
            else
            {
                pApp.appSettings.remoteAdminNetworkFolderServerName = Server.tBox.Text;
                pApp.appSettings.remoteAdminNetworkFolderSubFolderName = ServerDirectory.tBox.Text;
                pApp.appSettings.remoteAdminFolderCredenatialsName = UserServerName.tBox.Text;

                if (UserServerPassword.IsEnabled)
                {
                    pApp.appSettings.remoteAdminFolderCredentialsPasswordSec = SecString.Encrypt(UserServerPassword.tBox.Password);
                }

                pApp.appSettings.remoteAdminFolderCredentialsFolderDomain = Domain.tBox.Text;
            }

            DialogResult = true;
            Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Centres the window horizontally on the primary screen, the same way as the other
            // config dialog; Top is not changed.
            Left = (System.Windows.SystemParameters.PrimaryScreenWidth / 2) - (this.Width / 2);
        }
    }
}
