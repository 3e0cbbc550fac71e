/*
 * Edits the application's default scan destination, which is either a local folder or a network
 * share reached over Windows sharing, FTP or FTP over SSL. The constructor copies the current
 * values from the shared App settings into the controls. Each mode handler updates
 * bUseNetworkFolder and then calls SetFolderSelectionsVis to show the controls for that mode.
 * Edits stay in the controls and fields until OnOkClick validates them and writes them back to
 * pApp.appSettings; Cancel closes without writing. The local folder is chosen with
 * SelectMFPLocalFolder over the tree list passed in, and the chosen path is anchored to the app's
 * restricted scan folder.
 */
using MFPAdminInterface;
using MelmeNex.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MelmeNex.Dialogs {
    public partial class DefaultScanFolderDialog : Window {
        /// <summary>
        /// The running application cast to App; every settings read and write in this dialog goes
        /// through it.
        /// </summary>
        private App pApp = Application.Current as App;
        /// <summary>
        /// Share type being edited: loaded from settings, changed by OnServerTypeChanged, and saved
        /// only when OK is pressed in network mode.
        /// </summary>
        private folderShareType fst;
        /// <summary>
        /// True while the network option is chosen; it decides which controls are visible and which
        /// branch OnOkClick saves.
        /// </summary>
        private bool bUseNetworkFolder;
        /// <summary>
        /// Local destination shown in userLocalHomeDirectory's title and saved as defaultScanFolder
        /// when OK is pressed in local mode.
        /// </summary>
        private string homeFolder = "";
        /// <summary>
        /// Folder tree handed to SelectMFPLocalFolder whenever the local folder button is pressed.
        /// </summary>
        private List<MyTreeNode<string>> treeList;

        public DefaultScanFolderDialog(List<MyTreeNode<string>> aiotreeList) {
            InitializeComponent();
            treeList = aiotreeList;
            title.Text = Properties.Resources.ScanToFolderString + "[" + Properties.Resources.DefaultString + "]";
            okStack.okButton.hitButton.Click += new System.Windows.RoutedEventHandler(this.OnOkClick);
            // Makes Enter trigger OK.
            okStack.okButton.hitButton.IsDefault = true;
            okStack.cancelButton.hitButton.Click += new System.Windows.RoutedEventHandler(this.OnCancelClick);
            TestConnectionButton.Visibility = Visibility.Collapsed;
            serverType.title.Text = Properties.Resources.TypeString;
            useSeverFolderItem.title.Text = Properties.Resources.NetworkString;
            useHomeDirectoryLocal.title.Text = Properties.Resources.LocalString;
            Server.title.Text = Properties.Resources.ServerString;
            ServerDirectory.title.Text = Properties.Resources.SubFolderString;
            UserServerName.title.Text = Properties.Resources.UserString;
            Domain.title.Text = Properties.Resources.DomainString;
            UserServerPassword.title.Text = Properties.Resources.PasswordString;
            passwordButton.title.Text = Properties.Resources.ChangePasswordString;
            passwordButton.hitButton.Click += new RoutedEventHandler(OnChangePassword);

            // The item order matters: indexes 0, 1 and 2 map to Windows_share, FTP_share and
            // FTP_ssl_share, both in the constructor switch below and in OnServerTypeChanged.
            serverType.lBox.Items.Add(Properties.Resources.ServerString);
            serverType.lBox.Items.Add(Properties.Resources.FTPString);
            serverType.lBox.Items.Add(Properties.Resources.FTPSSLString);
            int size = 20;
            serverType.lBox.FontSize = size;
            Server.tBox.FontSize = size;
            ServerDirectory.tBox.FontSize = size;
            UserServerName.tBox.FontSize = size;
            UserServerPassword.tBox.FontSize = size;
            Domain.tBox.FontSize = size;


            // Hidden by default and shown only when the stored setting selects network mode.
            passwordButton.Visibility = Visibility.Hidden;
            if (pApp.appSettings.isDefaultScanFolderNetwork == true) {
                bUseNetworkFolder = true;
                useHomeDirectoryLocal.Selected.Visibility = Visibility.Hidden;
                useSeverFolderItem.Selected.Visibility = Visibility.Visible;
                passwordButton.Visibility = Visibility.Visible;
            } else {
                bUseNetworkFolder = false;
                useHomeDirectoryLocal.Selected.Visibility = Visibility.Visible;
                useSeverFolderItem.Selected.Visibility = Visibility.Hidden;
            }
            // The SelectionChanged handler is attached before SelectedIndex is set below, so that
            // assignment also runs OnServerTypeChanged, which sets fst back to the same type.
            serverType.lBox.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.OnServerTypeChanged);
            useHomeDirectoryLocal.hitButton.Click += new RoutedEventHandler(this.OnUseLocalFolderRadio);
            useSeverFolderItem.hitButton.Click += new RoutedEventHandler(this.OnUseNetWorkFolderRadio);
            userLocalHomeDirectory.hitButton.Click += new RoutedEventHandler(this.OnSelectFolder);

            fst = pApp.appSettings.defaultFoldershareType;
            // A stored type other than these three leaves the list without a selection, and fst
            // keeps the stored value.
            switch (fst) {
                case folderShareType.Windows_share:
                    serverType.lBox.SelectedIndex = 0;
                    break;

                case folderShareType.FTP_share:
                    serverType.lBox.SelectedIndex = 1;
                    break;

                case folderShareType.FTP_ssl_share:
                    serverType.lBox.SelectedIndex = 2;
                    break;
            }

            // With browsing allowed, the stored folder is used as it is; otherwise it is kept only
            // if it lies under the restricted folder.
            if (pApp.appSettings.allowLocalFolderBrowsing == true) {
                homeFolder = pApp.appSettings.defaultScanFolder;
            } else {
                // Contains is a substring test, so the stored path passes when the restricted
                // folder text appears anywhere in it.
                if (pApp.appSettings.defaultScanFolder.Contains(pApp.restrictedScanFolder)) {
                    homeFolder = pApp.appSettings.defaultScanFolder;
                } else {
                    // Joined by plain concatenation rather than Path.Combine, so any separator has
                    // to be part of one of the two strings.
                    homeFolder = pApp.restrictedScanFolder + Properties.Resources.ScanString;
                }
            }
            userLocalHomeDirectory.title.Text = homeFolder;
            Server.tBox.Text = pApp.appSettings.defaultNetworkServer;
            ServerDirectory.tBox.Text = pApp.appSettings.defaultNetworkScanFolder;
            UserServerName.tBox.Text = pApp.appSettings.defaultUserCredenatialsName;
            // The stored password is never loaded; the box stays disabled until Change Password
            // enables it, and that enabled state decides whether OnOkClick requires and saves a
            // password.
            UserServerPassword.tBox.IsEnabled = false;
            Domain.tBox.Text = pApp.appSettings.defaultUserCredentialsDomain;
            SetFolderSelectionsVis();
        }

        /// <summary>
        /// One-way: nothing in this dialog disables the box again, even after switching back to
        /// local mode.
        /// </summary>
        private void OnChangePassword(object sender, RoutedEventArgs e) {
            UserServerPassword.tBox.IsEnabled = true;
        }

        private void OnCancelClick(object sender, RoutedEventArgs e) {
            Close();
        }

        private void OnUseNetWorkFolderRadio(object sender, RoutedEventArgs e) {
            useHomeDirectoryLocal.Selected.Visibility = Visibility.Hidden;
            useSeverFolderItem.Selected.Visibility = Visibility.Visible;
            passwordButton.Visibility = Visibility.Visible;
            bUseNetworkFolder = true;
            SetFolderSelectionsVis();
        }

        /// <summary>
        /// Hides the password button but leaves the password box's enabled state as it was.
        /// </summary>
        private void OnUseLocalFolderRadio(object sender, RoutedEventArgs e) {
            useHomeDirectoryLocal.Selected.Visibility = Visibility.Visible;
            useSeverFolderItem.Selected.Visibility = Visibility.Hidden;
            passwordButton.Visibility = Visibility.Hidden;
            bUseNetworkFolder = false;
            SetFolderSelectionsVis();
        }

        /// <summary>
        /// Maps the list index back to a share type; any other index, such as -1 for no selection,
        /// leaves fst unchanged.
        /// </summary>
        private void OnServerTypeChanged(object sender, SelectionChangedEventArgs e) {
            ComboBox cb = sender as ComboBox;
            switch (cb.SelectedIndex) {
                case 0:
                    fst = folderShareType.Windows_share;
                    break;

                case 1:
                    fst = folderShareType.FTP_share;
                    break;

                case 2:
                    fst = folderShareType.FTP_ssl_share;
                    break;
            }
        }

        private void OnOkClick(object sender, RoutedEventArgs e) {
            if (bUseNetworkFolder == true) {
                // Only an exactly empty server name is rejected; whitespace passes, unlike the
                // subfolder check below, which uses IsNullOrWhiteSpace.
                if (Server.tBox.Text == "") {
                    MessageBox.Show(Properties.Resources.ErrorEmptyServerNameString, null, System.Windows.MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                if (String.IsNullOrWhiteSpace(ServerDirectory.tBox.Text)) {
                    MessageBox.Show(Properties.Resources.ErrorEmptySubFolderNameString, null, System.Windows.MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                    return;
                }

                // The password is required only when Change Password was used; otherwise the saved
                // password is left untouched.
                if (UserServerPassword.tBox.IsEnabled) {
                    if (String.IsNullOrWhiteSpace(UserServerPassword.tBox.Password)) {
                        MessageBox.Show(Properties.Resources.PasswordCannotBeEmptyString);
                        return;
                    }
                }
                // In network mode defaultScanFolder is not written, and the local branch below
                // writes only the flag and the folder, so the settings of the unchosen mode
                // survive.
                pApp.appSettings.isDefaultScanFolderNetwork = true;
                pApp.appSettings.defaultNetworkServer = Server.tBox.Text;
                pApp.appSettings.defaultNetworkScanFolder = ServerDirectory.tBox.Text;
                pApp.appSettings.defaultUserCredenatialsName = UserServerName.tBox.Text;
                // The password is written back only after Change Password enabled its box.
                if (UserServerPassword.tBox.IsEnabled) {
                    pApp.appSettings.defaultUserCredentialsPasswordSec = UserServerPassword.tBox.Password;
                }
                pApp.appSettings.defaultUserCredentialsDomain = Domain.tBox.Text;
                pApp.appSettings.defaultFoldershareType = fst;
            } else {
                pApp.appSettings.isDefaultScanFolderNetwork = false;
                pApp.appSettings.defaultScanFolder = homeFolder;
            }
            // A true DialogResult tells the caller that settings were written; a failed validation
            // above returns without closing, so the user can correct the input.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Both mode rows are always shown; Hidden rather than Collapsed keeps each control's
        /// layout space, so the window does not change size between modes.
        /// </summary>
        private void SetFolderSelectionsVis() {
            useHomeDirectoryLocal.Visibility = Visibility.Visible;
            useSeverFolderItem.Visibility = Visibility.Visible;
            if (bUseNetworkFolder == true) {
                userLocalHomeDirectory.Visibility = Visibility.Hidden;
                serverType.Visibility = Visibility.Visible;
                Server.Visibility = Visibility.Visible;
                ServerDirectory.Visibility = Visibility.Visible;
                UserServerName.Visibility = Visibility.Visible;
                UserServerPassword.Visibility = Visibility.Visible;
                Domain.Visibility = Visibility.Visible;
            } else {
                userLocalHomeDirectory.Visibility = Visibility.Visible;
                serverType.Visibility = Visibility.Hidden;
                Server.Visibility = Visibility.Hidden;
                ServerDirectory.Visibility = Visibility.Hidden;
                UserServerName.Visibility = Visibility.Hidden;
                UserServerPassword.Visibility = Visibility.Hidden;
                Domain.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Unrestricted picker using the Windows Forms folder browser; on OK it stores and shows
        /// the path and returns true, otherwise it returns false and homeFolder is unchanged.
        /// </summary>
        private Boolean OnShowSelectFolder() {
            System.Windows.Forms.FolderBrowserDialog openFileDlg = new System.Windows.Forms.FolderBrowserDialog();
            if (openFileDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                homeFolder = openFileDlg.SelectedPath;
                userLocalHomeDirectory.title.Text = homeFolder;
                return true;
            }
            return false;
        }
        /// <summary>
        /// The folder button always goes through the restricted picker.
        /// </summary>
        private void OnSelectFolder(object sender, RoutedEventArgs e) {
            OnSelectRestrictedFolder();
        }

        private void OnSelectRestrictedFolder() {
            SelectMFPLocalFolder folderS = new SelectMFPLocalFolder(treeList);
            bool? result = folderS.ShowDialog();
            if (result == true) {
                // A path that already contains the restricted folder is used as it is, because
                // Path.Combine with one argument returns it unchanged. Otherwise the selection is
                // combined under the restricted folder, so Combine("root", "sub") gives
                // "root\sub". A rooted selection makes Combine return the selection alone.
                if (folderS.GetSelectedPath().Contains(pApp.restrictedScanFolder)) {
                    homeFolder = System.IO.Path.Combine(folderS.GetSelectedPath());
                } else {
                    homeFolder = System.IO.Path.Combine(pApp.restrictedScanFolder, folderS.GetSelectedPath());
                }
                userLocalHomeDirectory.title.Text = homeFolder;
            }
        }

        /// <summary>
        /// Centers the window horizontally on the primary screen from its Width; the vertical
        /// position is left as it is.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e) {
            Left = SystemParameters.PrimaryScreenWidth / 2 - this.Width / 2;
        }
    }
}
