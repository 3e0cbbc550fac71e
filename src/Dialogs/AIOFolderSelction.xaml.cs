/*
 * A confirmation window with OK and Cancel buttons whose captions come from localized resources.
 * OK sets DialogResult to true before closing, so ShowDialog returns true only for OK.
 */
using MFPAdminInterface;
using System.Windows;
using System.Windows.Controls;


namespace MelmeNex.Dialogs {
    public partial class AIOFolderSelction : Window {
        public AIOFolderSelction() {
            InitializeComponent();
            okButton.hitButton.Click += new RoutedEventHandler(this.okButton_Click);
            okButton.title.Text = Properties.Resources.OkString;
            cancelButton.hitButton.Click += new RoutedEventHandler(this.cancelButton_Click);
            cancelButton.title.Text = Properties.Resources.CancelString;
        }

        private void okButton_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;
            Close();
        }

        private void cancelButton_Click(object sender, RoutedEventArgs e) {
            // DialogResult is left unset here, so a caller using ShowDialog gets false.
            Close();
        }
    }
}
