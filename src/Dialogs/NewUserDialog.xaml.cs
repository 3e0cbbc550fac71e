/*
 * Dialog window that creates a new user or edits an existing one, including the optional home scan
 * folder, which can be local or on a network share. The constructor chooses the mode: with no user
 * name it sets new-user defaults, and with a name it loads that user through app.users.GetUserInfo
 * and fills the controls from it. Click handlers change the shared fields bUseHomeFolder,
 * bUseNetworkFolder, fst and homeFolder, and SetFolderSelectionsVis shows or hides the folder
 * controls to match them. The radio-style choices keep their state in the visibility of each
 * item's Selected marker. OnOkClick reads those markers and fields, validates the input through
 * the App, and then saves a new User or replaces the edited one.
 */
using MelmeNex.Dialogs;
using MelmeNex.Properties;
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MFPAdminInterface;

namespace MelmeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for NewUserDialog.xaml
    /// </summary>
    public partial class NewUserDialog : Window
    {
        /// <summary>
        /// The user being edited, or null when the dialog creates a new user; later code tells the
        /// two modes apart by this null check.
        /// </summary>
        private User editUser;
        /// <summary>
        /// Whether the home scan folder is turned on. OnUseHomeFolder flips it, and
        /// SetFolderSelectionsVis and OnOkClick both read it.
        /// </summary>
        private bool bUseHomeFolder;
        /// <summary>
        /// The share type written to a network-folder user. OnServerTypeChanged sets it from the
        /// server type list.
        /// </summary>
        private folderShareType fst;
        /// <summary>
        /// True when the home folder is on a network share and false when it is a local folder; the
        /// two radio handlers set it.
        /// </summary>
        private bool bUseNetworkFolder;
        public NewUserDialog(List<MyTreeNode<string>> localDirectoryTreeNode,string editUserName = null)
        {
            InitializeComponent();
            localDirectory = localDirectoryTreeNode;
            App app = (App)Application.Current;
            ChangePasswordButton.Visibility = Visibility.Collapsed;
            ChangePasswordButton.title.Text = MelmeNex.Properties.Resources.ChangePasswordString;
            // Edit mode: the name cannot be changed and the password box stays hidden until the
            // change-password button is pressed. Active Directory users never get that button.
            if (editUserName != null)
            {
                UserNameControl.tBox.IsReadOnly = true;
                UserNameControl.tBox.Focusable = false;
                PasswordControl.Visibility = Visibility.Collapsed;
                editUser = app.users.GetUserInfo(editUserName);
                if (editUser.userType == UserType.ActiveDirectoryUserType)
                {
                    ChangePasswordButton.Visibility = Visibility.Collapsed;
                }
                else
                {
                    ChangePasswordButton.Visibility = Visibility.Visible;
                    ChangePasswordButton.hitButton.Click += OnChangePasswordButton;
                }
            }
            
            // Default title for the new-user case; edit mode replaces it below.
            title.Text = MelmeNex.Properties.Resources.NewUserString;
            OkButton.title.Text = MelmeNex.Properties.Resources.OkString;
            CancelButton.title.Text = MelmeNex.Properties.Resources.CancelString;
            OkButton.hitButton.Click += OnOkClick;
            CancelButton.hitButton.Click += OnCancel;
            UserNameControl.title.Text = MelmeNex.Properties.Resources.UserString;
            PasswordControl.title.Text = MelmeNex.Properties.Resources.PasswordString;
            standardUserControl.title.Text = MelmeNex.Properties.Resources.UserString;
            powerUserControl.title.Text = MelmeNex.Properties.Resources.PowerUserString;
            standardUserControl.Selected.Visibility = Visibility.Visible;
            powerUserControl.Selected.Visibility = Visibility.Hidden;
            standardUserControl.hitButton.Click += OnStandardUser;
            powerUserControl.hitButton.Click += OnPowerUser;
            if (editUser != null)
            {
                title.Text = MelmeNex.Properties.Resources.EditUserString;
                if (editUser.userLevel == UserLevel.Administrator)
                {
                    title.Text += " (" + MelmeNex.Properties.Resources.AdministratorString + ")";
                    AdminText.Text = MelmeNex.Properties.Resources.AdministratorString;
                }
                UserNameControl.tBox.Text = editUser.name;
                // Administrators get no level choice, and OnOkClick also leaves an administrator's
                // level unchanged.
                if (editUser.userLevel == UserLevel.Administrator)
                {
                    standardUserControl.Visibility = Visibility.Hidden;
                    powerUserControl.Visibility = Visibility.Hidden;
                 }
                else
                {
                    if (editUser.userLevel == UserLevel.PowerUser)
                    {
                        standardUserControl.Selected.Visibility = Visibility.Hidden;
                        powerUserControl.Selected.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        standardUserControl.Selected.Visibility = Visibility.Visible;
                        powerUserControl.Selected.Visibility = Visibility.Hidden;
                    }
                }
                Server.tBox.Text = editUser.networkServer;
                ServerDirectory.tBox.Text = editUser.baseNetworkFolder;
                UserServerName.tBox.Text = editUser.userCredenatialsName;
                Domain.tBox.Text = editUser.userCredentialsDomain;
            }

            // The name box and the password box share one character filter.
            UserNameControl.tBox.PreviewTextInput += OnNamePreviewTextInput;
            PasswordControl.tBox.PreviewTextInput += OnNamePreviewTextInput;
            UserNameControl.title.MinWidth = 220;
            PasswordControl.title.MinWidth = 240;
            useHomeScanFolder.SetTitleText(MelmeNex.Properties.Resources.UseHomeFolderString + ": ", 700);
            useHomeScanFolder.TitleVBox.Width = 600;
            serverType.title.Text = MelmeNex.Properties.Resources.TypeString;
            useSeverFolderItem.title.Text = MelmeNex.Properties.Resources.NetworkString;
            useHomeDirectoryLocal.title.Text = MelmeNex.Properties.Resources.LocalString;
            Server.title.Text = MelmeNex.Properties.Resources.ServerString;
            ServerDirectory.title.Text = MelmeNex.Properties.Resources.SubFolderString;
            UserServerName.title.Text = MelmeNex.Properties.Resources.UserString;
            UserServerPassword.title.Text = MelmeNex.Properties.Resources.PasswordString;
            Domain.title.Text = MelmeNex.Properties.Resources.DomainString;
            serverType.lBox.Items.Add(MelmeNex.Properties.Resources.ServerString);
            serverType.lBox.Items.Add(MelmeNex.Properties.Resources.FTPString);
            serverType.lBox.Items.Add(MelmeNex.Properties.Resources.FTPSSLString);
            useSeverFolderItem.Selected.Visibility=Visibility.Hidden;
            serverType.lBox.SelectionChanged += OnServerTypeChanged;
            useHomeDirectoryLocal.hitButton.Click += OnUseLocalFolderRadio;
            useSeverFolderItem.hitButton.Click += OnUseNetWorkFolderRadio;
            useHomeScanFolder.hitButton.Click += OnUseHomeFolder;
            int fontSize = 20;
            serverType.lBox.FontSize = fontSize;
            Server.tBox.FontSize = fontSize;
            ServerDirectory.tBox.FontSize = fontSize;
            UserServerName.tBox.FontSize = fontSize;
            UserServerPassword.tBox.FontSize = fontSize;
            Domain.tBox.FontSize = fontSize;

            // Restores the saved folder settings of the edited user. When local browsing is not
            // allowed, the folder must contain app.restrictedScanFolder as a substring. Otherwise
            // the default scan folder is used if it passes that check, and if not, the restricted
            // folder joined to the Scan resource string.
            if (editUser != null)
            {
                useHomeScanFolder.SetSwitch(editUser.useScanFolderInfo);
                if (editUser.useScanFolderInfo)
                {
                    if (app.appSettings.allowLocalFolderBrowsing)
                    {
                        homeFolder = editUser.scanFolder;
                    }
                    else
                    {
                        if (editUser.scanFolder.Contains(app.restrictedScanFolder))
                        {
                            homeFolder = editUser.scanFolder;
                        }
                        else
                        {
                            if (app.appSettings.defaultScanFolder.Contains(app.restrictedScanFolder))
                            {
                                homeFolder = app.appSettings.defaultScanFolder;
                            }
                            else
                            {
                                homeFolder = app.restrictedScanFolder + MelmeNex.Properties.Resources.ScanString;
                            }
                        }
                    }
                    userLocalHomeDirectory.title.Text = editUser.scanFolder;
                    bUseHomeFolder = true;
                    useHomeScanFolder.SetSwitch(true);
                    Server.tBox.Text = editUser.networkServer;
                    ServerDirectory.tBox.Text = editUser.baseNetworkFolder;
                    UserServerName.tBox.Text = editUser.userCredenatialsName;
                    // The stored network password is never shown, so the box is left empty.
                    // OnOkClick treats an empty box as "keep the stored password".
                    if (editUser.userCredentialsPasswordSec != "")
                    {
                        UserServerPassword.tBox.Password = "";
                    }
                    // fst is set directly, so a share type with no list entry is still kept.
                    // Setting SelectedIndex in the switch also raises OnServerTypeChanged, which
                    // sets the same value again.
                    fst = editUser.userfoldershareType;
                    switch (editUser.userfoldershareType)
                    {
                        case folderShareType.Windows_share:
                            {
                                serverType.lBox.SelectedIndex = 0;
                            }
                            break;
                        case folderShareType.FTP_share:
                            {
                                serverType.lBox.SelectedIndex = 1;
                            }
                            break;
                        case folderShareType.FTP_ssl_share:
                            {
                                serverType.lBox.SelectedIndex = 2;
                            }
                            break;
                    }
                    if (editUser.useNetworkFolder)
                    {
                        useHomeDirectoryLocal.Selected.Visibility = Visibility.Hidden;
                        useSeverFolderItem.Selected.Visibility = Visibility.Visible;
                        bUseNetworkFolder = true;
                    }
                    else
                    {
                        useHomeDirectoryLocal.Selected.Visibility = Visibility.Visible;
                        useSeverFolderItem.Selected.Visibility = Visibility.Hidden;
                        bUseNetworkFolder = false;
                    }
                }
                else
                {
                    // Home folder is off and browsing is restricted: the path is prefilled inside
                    // the restricted folder, so turning the switch on later starts from an allowed
                    // path.
                    if (app.appSettings.allowLocalFolderBrowsing == false)
                    {
                        userLocalHomeDirectory.title.Text = app.restrictedScanFolder + MelmeNex.Properties.Resources.ScanString;
                        homeFolder = userLocalHomeDirectory.title.Text;
                    }
                }
            }
            else
            {
                // New user: by default the home folder is off, the folder is local and the server
                // type is the first entry.
                bUseNetworkFolder = false;
                useHomeDirectoryLocal.Selected.Visibility = Visibility.Visible;
                useSeverFolderItem.Selected.Visibility = Visibility.Hidden;
                useHomeScanFolder.SetSwitch(false);
                if (app.appSettings.allowLocalFolderBrowsing == false)
                {
                    userLocalHomeDirectory.title.Text = app.restrictedScanFolder + MelmeNex.Properties.Resources.ScanString;
                }
                else
                {
                    userLocalHomeDirectory.title.Text = app.appSettings.defaultScanFolder;
                }
                homeFolder = userLocalHomeDirectory.title.Text;
                serverType.lBox.SelectedIndex = 0;
            }
            userLocalHomeDirectory.hitButton.Click += OnSelectFolder;
            // If the folder label is still empty or just "L", it falls back to the configured
            // default folder. A server type is selected if none is set yet.
            if (userLocalHomeDirectory.title.Text == "L" || userLocalHomeDirectory.title.Text == "")
            {
                userLocalHomeDirectory.title.Text = app.appSettings.defaultScanFolder;
                homeFolder = app.appSettings.defaultScanFolder;
                if (serverType.lBox.SelectedIndex == -1)
                {
                    serverType.lBox.SelectedIndex = 0;
                }
            }
            // Runs last, after both flags have their final values, so the folder controls shown on
            // opening match the loaded settings.
            SetFolderSelectionsVis();
        }

        private void OnChangePasswordButton(object sender, RoutedEventArgs e)
        {
            // Showing the password box also turns on the non-empty password check in OnOkClick.
            PasswordControl.Visibility = Visibility.Visible;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnUseNetWorkFolderRadio(object sender, RoutedEventArgs e)
        {
            useHomeDirectoryLocal.Selected.Visibility = Visibility.Hidden;
            useSeverFolderItem.Selected.Visibility = Visibility.Visible;
            bUseNetworkFolder = true;
            SetFolderSelectionsVis();
        }

        private void OnUseLocalFolderRadio(object sender, RoutedEventArgs e)
        {
            useHomeDirectoryLocal.Selected.Visibility = Visibility.Visible;
            useSeverFolderItem.Selected.Visibility = Visibility.Hidden;
            bUseNetworkFolder = false;
            SetFolderSelectionsVis();
        }

        /// <summary>
        /// Maps list positions 0, 1 and 2 to the Windows, FTP and FTP-over-SSL share types. Any
        /// other index, such as -1 when nothing is selected, leaves fst unchanged.
        /// </summary>
        private void OnServerTypeChanged(object sender, SelectionChangedEventArgs e)
        {
            int idx = (sender as ComboBox).SelectedIndex;
            switch(idx)
            {
                case 0:
                    fst = folderShareType.Windows_share;
                    break;
                case 1:
                    fst = folderShareType.FTP_share;
                    break;
                case 2:
                    fst = folderShareType.FTP_ssl_share;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Chooses the free folder browser or the restricted picker according to the app setting
        /// allowLocalFolderBrowsing.
        /// </summary>
        private void OnSelectFolder(object sender, RoutedEventArgs e)
        {
            App app= (App)Application.Current;
            if (app.appSettings.allowLocalFolderBrowsing)
            {
                OnShowSelectFolder();
            }
            else
            {
                OnSelectRestrictedFolder();
            }
        }
        /// <summary>
        /// The scan folder path saved with the user. It is kept apart from the label text, although
        /// most paths set both.
        /// </summary>
        private string homeFolder="";
        /// <summary>
        /// Picks a folder from the localDirectory tree. A blank result leaves homeFolder and the
        /// label unchanged. A path that already contains the restricted folder is used as it is,
        /// and any other path is joined under it with Path.Combine. For example, "Team" becomes the
        /// restricted folder plus "Team", while a rooted path is returned unchanged by
        /// Path.Combine.
        /// </summary>
        private void OnSelectRestrictedFolder()
        {
            SelectMFPLocalFolder dlg = new SelectMFPLocalFolder(localDirectory);
            dlg.ShowDialog();
            App app = (App)Application.Current;
            string path = dlg.GetSelectedPath();
            if (!string.IsNullOrWhiteSpace(path))
            {
                if (path.Contains(app.restrictedScanFolder))
                {
                    homeFolder = path;
                }
                else
                {
                    homeFolder = Path.Combine(app.restrictedScanFolder, path);
                }
                userLocalHomeDirectory.title.Text = homeFolder;
            }
        }

        private void OnUseHomeFolder(object sender, RoutedEventArgs e)
        {
            // Each click flips the switch state. Editing marks the user as modified right away,
            // before OK is pressed.
            bUseHomeFolder = !bUseHomeFolder;
            if (editUser != null)
            {
                editUser.modified = true;
            }
            SetFolderSelectionsVis();
        }

        /// <summary>
        /// Sets the folder controls to one of three layouts. With the home folder off, all of them
        /// are hidden. With a local folder, both radio items and the folder picker are shown. With
        /// a network folder, both radio items and the server type, server, subfolder, user,
        /// password and domain fields are shown. Hidden rather than Collapsed keeps their layout
        /// space reserved.
        /// </summary>
        private void SetFolderSelectionsVis()
        {
            if (bUseHomeFolder == false)
            {
                useHomeDirectoryLocal.Visibility = Visibility.Hidden;
                userLocalHomeDirectory.Visibility = Visibility.Hidden;
                useSeverFolderItem.Visibility = Visibility.Hidden;
                serverType.Visibility = Visibility.Hidden;
                Server.Visibility = Visibility.Hidden;
                ServerDirectory.Visibility = Visibility.Hidden;
                UserServerName.Visibility = Visibility.Hidden;
                UserServerPassword.Visibility = Visibility.Hidden;
                Domain.Visibility = Visibility.Hidden;
            }
            else
            {
                useHomeDirectoryLocal.Visibility = Visibility.Visible;
                useSeverFolderItem.Visibility = Visibility.Visible;
                if (bUseNetworkFolder == false)
                {
                    userLocalHomeDirectory.Visibility = Visibility.Visible;
                    serverType.Visibility = Visibility.Hidden;
                    Server.Visibility = Visibility.Hidden;
                    ServerDirectory.Visibility = Visibility.Hidden;
                    UserServerName.Visibility = Visibility.Hidden;
                    UserServerPassword.Visibility = Visibility.Hidden;
                    Domain.Visibility = Visibility.Hidden;

                }
                else
                {
                    userLocalHomeDirectory.Visibility = Visibility.Hidden;
                    serverType.Visibility = Visibility.Visible;
                    Server.Visibility = Visibility.Visible;
                    ServerDirectory.Visibility = Visibility.Visible;
                    UserServerName.Visibility = Visibility.Visible;
                    UserServerPassword.Visibility = Visibility.Visible;
                    Domain.Visibility = Visibility.Visible;
                }
            }
        }


        /// <summary>
        /// Free folder choice with the Windows Forms browser. On OK it sets both homeFolder and the
        /// label and returns true; any other result changes nothing and returns false.
        /// </summary>
        private bool OnShowSelectFolder()
        {
            // Configure folder browser dialog box
            System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog();
            // Show folder browser dialog box
            System.Windows.Forms.DialogResult result = dlg.ShowDialog();
            // Process folder browser dialog box results
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                homeFolder = dlg.SelectedPath;
                userLocalHomeDirectory.title.Text = homeFolder;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Directory tree passed in by the caller and handed on to the restricted folder picker.
        /// </summary>
        List<MyTreeNode<string>> localDirectory;
        /// <summary>
        /// Rejects typed input when its first character fails app.CheckForUserNameForBadChars, or
        /// when the input text is empty. Marking the event handled stops the text from reaching the
        /// box.
        /// </summary>
        private void OnNamePreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            App app = (App)Application.Current;
            string newString = e.Text;
            if (newString != "")
            {
                if (app.CheckForUserNameForBadChars(newString[0]) == false)
                {
                    e.Handled = true;
                }
            }
            else
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// The power-user level is read in OnOkClick from this marker's visibility, so these two
        /// handlers are the only store of the chosen level.
        /// </summary>
        private void OnPowerUser(object sender, RoutedEventArgs e)
        {
            powerUserControl.Selected.Visibility = Visibility.Visible;
            standardUserControl.Selected.Visibility = Visibility.Hidden;
        }

        private void OnStandardUser(object sender, RoutedEventArgs e)
        {
            standardUserControl.Selected.Visibility = Visibility.Visible;
            powerUserControl.Selected.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// Checks run in this order, and the first failure shows its message and stops. A network
        /// folder needs a server name, the user name must have a non-space character, and a visible
        /// password box must not be empty.
        /// </summary>
        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            if (bUseHomeFolder == true)
            {
                if(bUseNetworkFolder==true)
                {
                    if (Server.tBox.Text=="")
                    {
                        errorText.Text = MelmeNex.Properties.Resources.ErrorEmptyServerNameString;
                        return;
                    }
                }
            }
            // The flag becomes true once a character other than a space is found, so a name made
            // only of spaces counts as empty.
            bool nameHasNonSpace = false;
            for(int i=0;i< UserNameControl.tBox.Text.Length; i++)
            {
                if (UserNameControl.tBox.Text[i] != ' ')
                {
                    nameHasNonSpace= true;
                    break;
                }
            }
            if (UserNameControl.tBox.Text == "" || nameHasNonSpace == false)
            {
                errorText.Text = MelmeNex.Properties.Resources.NameCannotBeEmptyString;
            }
            else if (PasswordControl.Visibility==Visibility.Visible && PasswordControl.tBox.Text=="")
            {
                errorText.Text = MelmeNex.Properties.Resources.PasswordCannotBeEmptyString;
            }
            else
            {
                // Starts as a single space and is passed by reference, so CheckNewUserDetailsOk or
                // CheckEditUserOk can replace it with the error text shown to the user.
                string errorMessage = " ";
                App app = (App)Application.Current;
                if (editUser == null) //New User
                {
                    // New user: name, PIN and level are validated first. Folder settings are added
                    // only after validation passes, and the user is then saved through
                    // app.SaveUser with modified set.
                    User u = new User();
                    u.name = UserNameControl.tBox.Text;
                    u.pin = PasswordControl.tBox.Text;
                    if (powerUserControl.Selected.Visibility == Visibility.Visible)
                    {
                        u.userLevel = UserLevel.PowerUser;
                    }
                    else
                    {
                        u.userLevel = UserLevel.User;
                    }

                    if (!app.CheckNewUserDetailsOk(u, ref errorMessage))
                    {
                        this.errorText.Text = errorMessage;
                        return;
                    }
                    else
                    {
                        // Folder paths are written only when the home folder is on, and the server
                        // fields only when it is a network folder. In the other cases the new User
                        // keeps its defaults.
                        u.useScanFolderInfo = bUseHomeFolder;
                        u.useNetworkFolder = bUseNetworkFolder;
                        if (bUseHomeFolder == true)
                        {
                            u.scanFolder = homeFolder;
                            if (bUseNetworkFolder == true)
                            {
                                u.networkServer = Server.tBox.Text;
                                u.networkScanFolder = ServerDirectory.tBox.Text;
                                u.baseNetworkFolder = ServerDirectory.tBox.Text;
                                u.userCredenatialsName = UserServerName.tBox.Text;
                                u.userCredentialsPasswordSec = UserServerPassword.tBox.Password;
                                u.userCredentialsDomain = Domain.tBox.Text;
                                u.userfoldershareType = fst;
                            }
                        }
                        u.modified = true;
                        app.SaveUser(u);
                    }
                }
                else //Edit user
                {
                    // Snapshot of the fields that are changed before validation, so a failed
                    // CheckEditUserOk can put them back.
                    User originalUserDetails = new User();
                    originalUserDetails.userLevel = editUser.userLevel;
                    originalUserDetails.name = editUser.name;
                    originalUserDetails.pin = editUser.pin;
                    originalUserDetails.useScanFolderInfo = editUser.useScanFolderInfo;
                    originalUserDetails.sPass = editUser.sPass;
                    originalUserDetails.pass = editUser.pass;
                    if (editUser.userLevel != UserLevel.Administrator)
                    {
                        if (powerUserControl.Selected.Visibility == Visibility.Visible)
                        {
                            editUser.userLevel = UserLevel.PowerUser;
                        }
                        else
                        {
                            editUser.userLevel = UserLevel.User;
                        }
                    }

                    editUser.name = UserNameControl.tBox.Text; 
                    // A new PIN is applied only when the box holds a non-blank value. It clears
                    // sPass and pass; the snapshot above restores both if validation fails.
                    if (string.IsNullOrWhiteSpace(PasswordControl.tBox.Text) == false)
                    {
                        editUser.pin = PasswordControl.tBox.Text;
                        editUser.sPass = null;
                        editUser.pass = null;
                    }
                  
                    if (!app.CheckEditUserOk(editUser, ref errorMessage))
                    {
                        editUser.userLevel = originalUserDetails.userLevel;
                        editUser.name = originalUserDetails.name;
                        editUser.pin = originalUserDetails.pin;
                        editUser.sPass = originalUserDetails.sPass;
                        editUser.pass = originalUserDetails.pass;
                        this.errorText.Text = errorMessage;
                        return;
                    }
                    else
                    {
                        editUser.useScanFolderInfo = bUseHomeFolder;
                        editUser.useNetworkFolder = bUseNetworkFolder;
                        if (bUseHomeFolder == true)
                        {
                            editUser.scanFolder = homeFolder;
                            if (bUseNetworkFolder==true)
                            {
                                editUser.networkServer = Server.tBox.Text;
                                editUser.networkScanFolder = ServerDirectory.tBox.Text;
                                editUser.baseNetworkFolder = ServerDirectory.tBox.Text;
                                editUser.userCredenatialsName = UserServerName.tBox.Text;
                                // The box starts empty, so an untouched one keeps the stored password.
                                if (UserServerPassword.tBox.Password != "")
                                {
                                    editUser.userCredentialsPasswordSec = UserServerPassword.tBox.Password;
                                }
                                editUser.userCredentialsDomain = Domain.tBox.Text;
                                editUser.userfoldershareType = fst;
                            }
                        }
                        // The record stored under the original name is deleted before the edited
                        // user is saved, so the save replaces it instead of adding a second entry.
                        app.DeleteUser(originalUserDetails.name);
                        editUser.modified = true;
                        app.SaveUser(editUser);
                    }
                }

                // DialogResult is set to true only on a successful save, so the caller can tell a
                // save from a cancel, which only closes the window.
                DialogResult = true;
                this.Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Centres the window horizontally on the primary screen. For example, a 1920-wide
            // screen and an 800-wide window give Left = 960 - 400 = 560.
            this.Left = (SystemParameters.PrimaryScreenWidth / 2) - this.Width/2;
        }
    }
}
