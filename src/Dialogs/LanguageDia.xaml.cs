/*
 * Lets the user pick one language from a fixed list of display names. After the window closes, the
 * caller reads diaOk to learn whether a choice was confirmed and lang for the chosen item's text.
 */
using System.Windows;
using System.Windows.Controls;

namespace MelmeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for LanguageDia.xaml
    /// </summary>
    public partial class LanguageDia : Window
    {
        public string lang;
        public bool diaOk;
        public LanguageDia()
        {
            InitializeComponent();
            AddLanguages();

            this.okButton.Content = MelmeNex.Properties.Resources.OkString;
            this.okButton.Click += OnOkButton;

            this.cancelButton.Content = MelmeNex.Properties.Resources.CancelString;
            this.cancelButton.Click += OnCancelButton;

        }
        private void OnCancelButton(object sender, RoutedEventArgs e)
        {
            // lang is left as it was when the dialog is cancelled.
            diaOk = false;
            this.Close();
        }

        private void OnOkButton(object sender, RoutedEventArgs e)
        {
            // With nothing selected, OK closes the window but leaves diaOk false, just as Cancel
            // does.
            if (languageList.SelectedItem != null)
            {
                // lang is the exact item text, so a caller comparing it must match these strings,
                // including the trailing space on the two Chinese entries.
                lang = languageList.SelectedItem.ToString();
                diaOk = true;
            }
            this.Close();
        }

        /// <summary>
        /// The list order sets the display order, and English comes first.
        /// </summary>
        private void AddLanguages()
        {
            languageList.Items.Add("English");
            languageList.Items.Add("Čeština");
            languageList.Items.Add("中文（简体） ");
            languageList.Items.Add("中文（繁體） ");
            languageList.Items.Add("Deutsch");
            languageList.Items.Add("Español");
            languageList.Items.Add("Français");
            languageList.Items.Add("Italiano");
            languageList.Items.Add("日本語");
            languageList.Items.Add("한국어");
            languageList.Items.Add("Polski");
            languageList.Items.Add("Português BRA");
            languageList.Items.Add("Русский");
            languageList.Items.Add("Svenska");
            languageList.Items.Add("Suomi");
            languageList.Items.Add("Nederlands");
            languageList.Items.Add("Dansk");
        }
    }
}
