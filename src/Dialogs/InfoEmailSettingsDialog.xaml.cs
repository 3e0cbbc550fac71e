/*
 * Edits the outgoing info email settings held in the shared App instance's appSettings. The
 * constructor copies the stored values into the fields and sets the localized labels. OK checks
 * the server, then the sender address, then the port, and writes the values back only when all
 * three pass. The password box starts disabled and is only unlocked by the change-password button,
 * so a stored password stays as it is unless one is typed in.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelmeNex.Properties;
using MelmeNex.Controls;

namespace MelmeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for InfoEmailSettingsDialog.xaml
    /// </summary>
    public partial class InfoEmailSettingsDialog : Window
    {
        public InfoEmailSettingsDialog()
        {
            InitializeComponent();

            OkButton.title.Text = Properties.Resources.OkString;
            CancelButton.title.Text = Properties.Resources.CancelString;

            this.OkButton.hitButton.Click += OnOkButton;
            this.CancelButton.hitButton.Click += OnCancelButton;

            App app = (App)Application.Current;

            // The checkbox is set straight from the stored flag, so on OK it holds a definite true
            // or false for the cast back to bool.
            SSLCheck.IsChecked = app.appSettings.useSSLInfoEmail;

            SMTPSeverEdit.Text = app.appSettings.InfoEmailServer;
            // The port is shown as text here and parsed again on OK.
            SMTPSeverPortEdit.Text = app.appSettings.InfoEmailServerPort.ToString();
            EmailAddressEdit.Text = app.appSettings.InfoFromEmailAddress;
            EmailDomainEdit.Text = app.appSettings.InfoEmailDomain;

            UseSSL.Text = Properties.Resources.UseSSLString;
            SMTPSeverString.Text = Properties.Resources.SMTPSeverString;
            PortNumberString.Text = Properties.Resources.PortNumberString;
            DomainString.Text = Properties.Resources.DomainString;
            EmailAddressTitle.Text = Properties.Resources.EmailAddressString;
            EmailPasswordTitle.Text = Properties.Resources.PasswordString;
            ChangePasswordButton.title.Text = Properties.Resources.ChangePasswordString;
            ChangePasswordButton.hitButton.Click += OnChangePasswordButton;
            // The stored password is never shown, and the box stays locked until the
            // change-password button is pressed.
            EmailPasswordEdit.IsEnabled = false;
        }

        private void OnChangePasswordButton(object sender, RoutedEventArgs e)
        {
            this.EmailPasswordEdit.IsEnabled = true;
        }

        private void OnCancelButton(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnOkButton(object sender, RoutedEventArgs e)
        {
            App app = (App)Application.Current;

            // The checks run in this order and stop at the first failure, so one message box
            // appears and nothing is saved.
            if (string.IsNullOrWhiteSpace(SMTPSeverEdit.Text))
            {
                MessageBox.Show(Properties.Resources.ErrorInvalidServerString, null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            if (!app.IsValidEmailAddress(EmailAddressEdit.Text))
            {
                MessageBox.Show(Properties.Resources.ErrorInvalidEmailAdressString, null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            int port;
            // The text must both parse as an int and pass the app's port check; for example "abc"
            // fails the parse and the range check is never reached.
            if (!int.TryParse(SMTPSeverPortEdit.Text, out port) || !app.IsValidEmailPort(port))
            {
                MessageBox.Show(Properties.Resources.ErrorInvalidEmailPort, null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                return;
            }

            app.appSettings.useSSLInfoEmail = (bool)SSLCheck.IsChecked;

            app.appSettings.InfoEmailServer = SMTPSeverEdit.Text;
            app.appSettings.InfoEmailServerPort = SMTPSeverPortEdit.Text;
            // A blank or whitespace-only password keeps the stored one, so opening and confirming
            // the dialog does not wipe it.
            if (!string.IsNullOrWhiteSpace(EmailPasswordEdit.Password))
            {
                app.appSettings.InfoEmailPasswordSec = EmailPasswordEdit.Password;
            }
            app.appSettings.InfoFromEmailAddress = EmailAddressEdit.Text;
            app.appSettings.InfoEmailDomain = EmailDomainEdit.Text;

            this.Close();
        }

        /// <summary>
        /// The input is rejected unless it contains a digit: typing "7" gets through, while "x" is
        /// marked handled and dropped.
        /// </summary>
        private void PreviewTextInputForNumbers(object sender, TextCompositionEventArgs e)
        {
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("[0-9]");
            e.Handled = !regex.IsMatch(e.Text);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Only the horizontal position is set, centring the window on the primary screen; the
            // vertical position is left unchanged.
            this.Left = SystemParameters.PrimaryScreenWidth / 2 - this.Width / 2;
        }
    }
}
