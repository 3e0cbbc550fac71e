/*
 * Shows and edits the key operator's contact and system details through the App's load and save
 * methods. In read-only mode every text box is locked and Cancel is hidden, so OK is the only way
 * out and nothing is saved. Load and save errors are caught and ignored, and DialogResult reports
 * which button closed the window.
 */
using System.Windows;
using MelmeNex.Properties;

namespace MelmeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for KeyOperatorDialog.xaml
    /// </summary>
    public partial class KeyOperatorDialog : Window
    {
        /// <summary>
        /// The field is set when the window is created, and both the constructor and OK use it.
        /// </summary>
        App app = (App)Application.Current;
        private bool readOnly;
        public KeyOperatorDialog(bool bReadOnly)
        {
            InitializeComponent();

            readOnly = bReadOnly;
            this.NameEdit.title.Text = Properties.Resources.KeyOperatorNameString;
            this.PhoneEdit.title.Text = Properties.Resources.PhoneString;
            this.EmailEdit.title.Text = Properties.Resources.EmailAddressString;
            this.LocationEdit.title.Text = Properties.Resources.SystemLocationString;
            this.SystemNameEdit.title.Text = Properties.Resources.SytemIdentifierString;

            this.okButton.title.Text = Properties.Resources.OkString;
            this.cancelButton.title.Text = Properties.Resources.CancelString;

            this.okButton.hitButton.Click += OnOkButton;
            this.cancelButton.hitButton.Click += OnCancelButton;
                        
            // These locks are applied before the saved values are loaded, but loading sets Text
            // directly, so the fields still fill.
            if (readOnly)
            {
                this.NameEdit.tBox.IsReadOnly = true;
                this.PhoneEdit.tBox.IsReadOnly = true;
                this.EmailEdit.tBox.IsReadOnly = true;
                this.LocationEdit.tBox.IsReadOnly = true;
                this.SystemNameEdit.tBox.IsReadOnly = true;
                this.cancelButton.Visibility = Visibility.Collapsed;               
            }

            // If loading throws or returns null, the fields stay empty and the dialog still opens.
            try
            {
                KeyOperatorInformation info = app.LoadKeyOperatorInfo();

                if (info != null)
                {
                    this.PhoneEdit.tBox.Text = info.phoneNumber;
                    this.EmailEdit.tBox.Text = info.email;
                    this.SystemNameEdit.tBox.Text = info.systemIdentifierStr;
                    this.NameEdit.tBox.Text = info.keyOperatorName;
                    this.LocationEdit.tBox.Text = info.systemLocation;
                }
            }
            catch
            {
            }
        }
        private void OnCancelButton(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        private void OnOkButton(object sender, RoutedEventArgs e)
        {
            // In read-only mode the values are not saved, but the dialog still closes with a true
            // result.
            if (readOnly == false)
            {
                try
                {
                    // A fresh object is filled from the five fields, so whatever the boxes hold,
                    // including empty text, replaces the saved values.
                    KeyOperatorInformation info = new KeyOperatorInformation();
                    if (info != null)
                    {
                        info.keyOperatorName = this.NameEdit.tBox.Text;
                        info.phoneNumber = this.PhoneEdit.tBox.Text;
                        info.email = this.EmailEdit.tBox.Text;
                        info.systemIdentifierStr = this.SystemNameEdit.tBox.Text;
                        info.systemLocation = this.LocationEdit.tBox.Text;
                        app.SaveKeyOperatorInformation(info);
                    }
                }
                catch
                {
                }
            }
            DialogResult = true; 
            this.Close();
        }

        private void BaseDia_Loaded(object sender, RoutedEventArgs e)
        {
            // The window is centred horizontally on the primary screen, using its design width.
            this.Left = SystemParameters.PrimaryScreenWidth / 2 - this.Width / 2;
        }
    }
}
