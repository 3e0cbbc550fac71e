/*
 * Shows a localized yes/no confirmation window. Yes is the default button, so Enter triggers it,
 * and it sets DialogResult to true before closing, so ShowDialog returns true only after Yes.
 */
using MelmeNex.Properties;
using System.Windows;
using System.Windows.Controls;

namespace MelmeNex
{
    /// <summary>
    /// Interaction logic for AreYouSureDialog.xaml
    /// </summary>
    public partial class AreYouSureDialog : Window
    {


        public AreYouSureDialog()
        {
            InitializeComponent();

            this.title.Text = Properties.Resources.AreYouSureString;
            this.okButton.title.Text = Properties.Resources.YesString;
            this.cancelButton.title.Text = Properties.Resources.NoString1;

            this.okButton.hitButton.IsDefault = true;
            this.okButton.hitButton.Click += OnOk;

            // With IsCancel set, Escape or the No button closes the dialog with a false result, so
            // No needs no click handler of its own.
            this.cancelButton.hitButton.IsCancel = true;           
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {           
            DialogResult = true;
            this.Close();
        }
    }
}
