/*
 * Code-behind for a modal settings window that edits the SMTP server, port, login, single sender
 * address and message defaults held in the application's appSettings. The constructor fills the
 * labels from localized resources, loads the stored values into the controls and calls the
 * UseSingleEmail handlers directly so the visible fields match the loaded state. The checkbox
 * handlers toggle field visibility and keep the two role flags in private fields. OnOK validates
 * the server, address, port and attachment size in that order, returning at the first failure,
 * then writes every value back and sets DialogResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using System.Text.RegularExpressions;

namespace MelmeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for EmailSettingsDialog.xaml
    /// </summary>
    public partial class EmailSettingsDialog : Window
    {
        /// <summary>
        /// Cached application instance; every read and write of settings in this window goes
        /// through its appSettings object.
        /// </summary>
        private App pApp = (App)App.Current;

        /// <summary>
        /// Working copies of the per-role checkboxes, set by the SetAll handlers and written back
        /// in OnOK only when users are active.
        /// </summary>
        private bool SetEmailAllUsers;
        private bool SetEmailAllPowerUsers;
        
        public EmailSettingsDialog()
        {
            this.InitializeComponent();
            // The OK button is nested inside the okStack control, so its inner hitButton's Click
            // is wired here rather than on the window.
            this.okStack.okButton.hitButton.Click += OnOK;

            emailSettingsString.Text = Properties.Resources.EmailSettingsString;
            SMTPTitleString.Text = Properties.Resources.SMTPTitleString;
            SMTPSeverString.Text = Properties.Resources.SMTPSeverString;
            PortNumberString.Text = Properties.Resources.PortNumberString;
            DomainString.Text = Properties.Resources.DomainString;
            UseSSLString.Text = Properties.Resources.UseSSLString;
            EmailMessageSettingsString.Text = Properties.Resources.EmailMessageSettingsString;
            SubjectString.Text = Properties.Resources.SubjectString;
            MessageBodyString.Text = Properties.Resources.MessageBodyString;
            MaxAttachmentSizeString.Text = Properties.Resources.MaxAttachmentSizeString;
            AutoReduceAttacmentSizeString.Text = Properties.Resources.AutoReduceAttacmentSizeString;
            SMTPLoginInfoString.Text = Properties.Resources.SMTPLoginInfoString;
            UseSingleEMailforUsersString.Text = Properties.Resources.UseSingleEMailforUsersString;
            UseForUsersString.Text = Properties.Resources.UseForUsersString;
            UseForPowerUsersString.Text = Properties.Resources.UseForPowerUsersString;
            UserNameTitle.Text = Properties.Resources.UserString;
            DefaultEmailPasswordTitle.Text = Properties.Resources.PasswordString;
            DefaultEmailAddressTitle.Text = Properties.Resources.EmailAddressString;
            PasswordStoredTitle.Text = Properties.Resources.KeepPasswordString;

            SetAllPowerUsers.IsChecked = pApp.appSettings.DefaultEmailSetForPowerUsers;
            SetAllUsers.IsChecked = pApp.appSettings.DefaultEmailSetForUsers;

            // Single-address mode is shown only when a role flag is set and a non-blank default
            // address exists; otherwise the address and login fields start hidden.
            if ((pApp.appSettings.DefaultEmailSetForUsers || pApp.appSettings.DefaultEmailSetForPowerUsers) && !String.IsNullOrWhiteSpace(pApp.appSettings.DefaultEmailAddress))
            {
                UseSingleEmail.IsChecked = true;
                // Called directly with null arguments so visibility matches the loaded state
                // whether or not setting IsChecked raised an event.
                UseSingleEmail_Checked(null, null);
            }
            else
            {
                UseSingleEmail.IsChecked = false;
                UseSingleEmail_Unchecked(null, null);
            }

            // Reloaded after the visibility handlers because UseSingleEmail_Unchecked does not set
            // these fields, unlike UseSingleEmail_Checked.
            SetEmailAllPowerUsers = pApp.appSettings.DefaultEmailSetForPowerUsers;
            SetEmailAllUsers = pApp.appSettings.DefaultEmailSetForUsers;

            // Without active users the per-role options are meaningless, so their stacks are
            // hidden while the single-address option stays visible.
            if (!pApp.appSettings.UsersActive)
            {
                this.setAllPowerUsersStack.Visibility = Visibility.Hidden;
                this.setUsersStack.Visibility = Visibility.Hidden;
                this.useSingleEmailStack.Visibility = Visibility.Visible;
            }

            // When no details have been saved yet, the form starts blank with SSL checked by
            // default.
            if (!pApp.appSettings.emailDetailsSet)
            {
                this.SMTPSeverEdit.Text = "";
                this.SMTPSeverPortEdit.Text = "";
                this.DefaultEmailAddressEdit.Text = "";
                this.PasswordStoredCheck.IsChecked = false;
                this.DefaultEmailPasswordEdit.Password = "";
                this.SSLCheck.IsChecked = true;
                this.DefaultEmailDomainEdit.Text = "";
                this.UserNameEdit.Text = "";
            }
            else
            {
                this.SMTPSeverEdit.Text = pApp.appSettings.SMTPSever;

                // A stored port of 0 leaves the port box empty, which OnOK then rejects until a
                // port is entered.
                if (pApp.appSettings.SMTPSeverPort != 0)
                {
                    this.SMTPSeverPortEdit.Text = pApp.appSettings.SMTPSeverPort.ToString();
                }
                this.DefaultEmailAddressEdit.Text = pApp.appSettings.DefaultEmailAddress;
                this.PasswordStoredCheck.IsChecked = pApp.appSettings.DefaultEmailPasswordStored;
                this.SSLCheck.IsChecked = pApp.appSettings.DefaultEmailUseSSL;
                this.DefaultEmailDomainEdit.Text = pApp.appSettings.DefaultEmailDomain;
                this.UserNameEdit.Text = pApp.appSettings.DefaultEmailUser;
            }

            // The password box always starts empty; it is enabled only when PasswordStoredCheck is
            // checked, the same rule the PasswordStoredCheck handlers apply.
            if (PasswordStoredCheck.IsChecked == false)
            {
                this.DefaultEmailPasswordEdit.Password = "";
                this.DefaultEmailPasswordEdit.IsEnabled = false;
            }
            else
            {
                this.DefaultEmailPasswordEdit.Password = "";

                if (this.DefaultEmailPasswordEdit.Password == "")
                {
                    this.DefaultEmailPasswordEdit.Password = "";
                    this.DefaultEmailPasswordEdit.IsEnabled = true;
                }
            }

            // Attachment size is shown in megabytes as stored.
            this.MaxAttachmentSizeEdit.Text = pApp.appSettings.DefaultEmailMaxAttachSizeMB.ToString();
            this.AutoReduceAttachCheck.IsChecked = pApp.appSettings.DefaultMaxAttachAutoReduce;
            this.DefaultEmailMessageBodyEdit.Text = pApp.appSettings.DefaultEmailMessageBlock;
            this.DefaultEmailSubjectEdit.Text = pApp.appSettings.DefaultEmailSubject;
        }

        /// <summary>
        /// Checks run in a fixed order and each failure shows a message box and returns, leaving
        /// the dialog open with nothing saved.
        /// </summary>
        private void OnOK(object sender, RoutedEventArgs e)
        {
            Boolean isValid = true;
        
            if (SMTPSeverEdit.Text == "")
            {
                System.Windows.MessageBox.Show(Properties.Resources.ErrorInvalidServerString, null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                isValid = false;
                return;
            }

            // An empty address clears the password box; a non-empty address is validated only in
            // single-address mode, and otherwise the address is cleared so an empty string is
            // saved.
            if (string.IsNullOrEmpty(DefaultEmailAddressEdit.Text))
            {
                DefaultEmailPasswordEdit.Password = "";
            }
            else if (UseSingleEmail.IsChecked == true)
            {
                if (!pApp.IsValidEmailAddress(DefaultEmailAddressEdit.Text))
                {
                    System.Windows.MessageBox.Show(Properties.Resources.ErrorInvalidEmailAdressString, null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                    isValid = false;
                    return;
                }
            }
            else
            {
                DefaultEmailAddressEdit.Text = "";
            }


            // The port must be present, parse as an int and pass pApp.IsValidEmailPort; for
            // example "abc" fails TryParse and shows the port error.
            if (SMTPSeverPortEdit.Text == "")
            {
                System.Windows.MessageBox.Show(Properties.Resources.ErrorInvalidEmailPort, null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                isValid = false;
                return;
            }
            else
            {
                int port;
                if (!int.TryParse(SMTPSeverPortEdit.Text, out port) || !pApp.IsValidEmailPort(port))
                {
                    System.Windows.MessageBox.Show(Properties.Resources.ErrorInvalidEmailPort, null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                    isValid = false;
                    return;
                }
            }

            int maxAttachmentSize;
            // A non-numeric, zero or negative size is replaced with 10 rather than rejected; for
            // example "0" becomes "10" and is saved as 10.
            if (!int.TryParse(MaxAttachmentSizeEdit.Text, out maxAttachmentSize) || maxAttachmentSize <= 0)
            {
                MaxAttachmentSizeEdit.Text = "10";
            }

            // Every failed check above returns early, so isValid is true whenever execution
            // reaches this point.
            if (isValid == true)
            {
                pApp.appSettings.emailDetailsSet = true;

                pApp.appSettings.DefaultEmailAddress = DefaultEmailAddressEdit.Text;
                pApp.appSettings.SMTPSever = SMTPSeverEdit.Text;
                // The port text already parsed successfully above, so this conversion receives a
                // valid integer string.
                pApp.appSettings.SMTPSeverPort = System.Convert.ToInt32(SMTPSeverPortEdit.Text);
                pApp.appSettings.DefaultEmailPasswordStored = (bool)PasswordStoredCheck.IsChecked;
                pApp.appSettings.DefaultEmailUseSSL = (bool)SSLCheck.IsChecked;
                pApp.appSettings.DefaultEmailDomain = DefaultEmailDomainEdit.Text;
                pApp.appSettings.DefaultEmailUser = UserNameEdit.Text;
                
                // Both branches set DefaultEmailSec to an empty string, so the typed password is
                // not written to settings here.
                if ((bool)PasswordStoredCheck.IsChecked == true)
                {
                    pApp.appSettings.DefaultEmailSec = "";
                }
                else
                {
                    pApp.appSettings.DefaultEmailSec = "";
                }
                
                pApp.appSettings.DefaultMaxAttachAutoReduce = (bool)AutoReduceAttachCheck.IsChecked;
                // After the fallback above, the text is either a positive integer or "10".
                pApp.appSettings.DefaultEmailMaxAttachSizeMB = System.Convert.ToInt32(MaxAttachmentSizeEdit.Text);
                pApp.appSettings.DefaultEmailSubject = DefaultEmailSubjectEdit.Text;

                // With users inactive, the stored role flags are left unchanged.
                if (pApp.appSettings.UsersActive)
                {
                    pApp.appSettings.DefaultEmailSetForUsers = SetEmailAllUsers;
                    pApp.appSettings.DefaultEmailSetForPowerUsers = SetEmailAllPowerUsers;
                }

                // Setting DialogResult to true closes a window shown with ShowDialog and reports
                // success to the caller.
                this.DialogResult = true;

                
            }

        }

        /// <summary>
        /// Reports the bound command as unavailable and marks the event handled so it goes no
        /// further up the tree.
        /// </summary>
        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            e.Handled = true;
        }

        /// <summary>
        /// Blocks typed input that contains no digit; the pattern is unanchored, so "5" passes and
        /// "a" sets Handled and is dropped.
        /// </summary>
        private void PreviewTextInputForNumbers(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[0-9]");
            e.Handled = !regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Enabling the password box follows the choice to keep the password.
        /// </summary>
        private void PasswordStoredCheck_Checked(object sender, RoutedEventArgs e)
        {
            DefaultEmailPasswordEdit.IsEnabled = true;
        }

        /// <summary>
        /// Unchecking also clears any typed password so it cannot be carried over.
        /// </summary>
        private void PasswordStoredCheck_Unchecked(object sender, RoutedEventArgs e)
        {
            DefaultEmailPasswordEdit.IsEnabled = false;
            DefaultEmailPasswordEdit.Password = "";
        }

        /// <summary>
        /// Centers the window horizontally on the primary screen; for a 1920-wide screen and a
        /// 600-wide window, Left is 960 - 300 = 660. Top is left as it is.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            Left = (SystemParameters.PrimaryScreenWidth / 2) - (this.Width / 2);
        }

        /// <summary>
        /// Shows the address, password and login fields, then resets the role flags and checkboxes
        /// from stored settings, discarding unsaved role choices.
        /// </summary>
        private void UseSingleEmail_Checked(object sender, RoutedEventArgs e)
        {
            DefaultEmailAddressTitle.Visibility = Visibility.Visible;
            DefaultEmailAddressEdit.Visibility = Visibility.Visible;
            DefaultEmailPasswordTitle.Visibility = Visibility.Visible;
            DefaultEmailPasswordEdit.Visibility = Visibility.Visible;
            DefaultEmailPasswordButton.Visibility = Visibility.Visible;
            DefaultEmailPasswordTitle.Visibility = Visibility.Visible;
            PasswordStoredCheck.Visibility = Visibility.Visible;
            PasswordStoredTitle.Visibility = Visibility.Visible;
            
            UserNameEdit.Visibility = Visibility.Visible;
            UserNameTitle.Visibility = Visibility.Visible;

            setAllPowerUsersStack.Visibility = Visibility.Visible;
            setUsersStack.Visibility = Visibility.Visible;

            SetEmailAllPowerUsers = pApp.appSettings.DefaultEmailSetForPowerUsers;
            SetEmailAllUsers = pApp.appSettings.DefaultEmailSetForUsers;

            SetAllUsers.IsChecked = SetEmailAllUsers;
            SetAllPowerUsers.IsChecked = SetEmailAllPowerUsers;

            // Applies the same inactive-users rule as the constructor after the stacks were made
            // visible above.
            if (!pApp.appSettings.UsersActive)
            {
                setAllPowerUsersStack.Visibility = Visibility.Hidden;
                setUsersStack.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Hides the address, password, login and role fields without changing their contents or
        /// the role flags.
        /// </summary>
        private void UseSingleEmail_Unchecked(object sender, RoutedEventArgs e)
        {
            DefaultEmailAddressTitle.Visibility = Visibility.Hidden;
            DefaultEmailAddressEdit.Visibility = Visibility.Hidden;
            DefaultEmailPasswordTitle.Visibility = Visibility.Hidden;
            DefaultEmailPasswordEdit.Visibility = Visibility.Hidden;
            DefaultEmailPasswordButton.Visibility = Visibility.Hidden;
            DefaultEmailPasswordTitle.Visibility = Visibility.Hidden;
            PasswordStoredCheck.Visibility = Visibility.Hidden;
            PasswordStoredTitle.Visibility = Visibility.Hidden;

            setUsersStack.Visibility = Visibility.Hidden;
            setAllPowerUsersStack.Visibility = Visibility.Hidden;

            UserNameEdit.Visibility = Visibility.Hidden;
            UserNameTitle.Visibility = Visibility.Hidden;
            
        }

        /// <summary>
        /// Records the all-users choice; it is saved only by OnOK and only when users are active.
        /// </summary>
        private void SetAllUsers_Checked(object sender, RoutedEventArgs e)
        {
            SetEmailAllUsers = true;
        }

        private void SetAllUsers_Unchecked(object sender, RoutedEventArgs e)
        {
            SetEmailAllUsers = false;
        }

        /// <summary>
        /// Records the all-power-users choice under the same saving rule as SetAllUsers.
        /// </summary>
        private void SetAllPowerUsers_Checked(object sender, RoutedEventArgs e)
        {
            SetEmailAllPowerUsers = true;
        }

        private void SetAllPowerUsers_Unchecked(object sender, RoutedEventArgs e)
        {
            SetEmailAllPowerUsers = false;
        }
    }
}
