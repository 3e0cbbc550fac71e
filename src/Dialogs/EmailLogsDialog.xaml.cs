/*
 * Lets the user choose how often user log data is emailed: daily, weekly or monthly. The choice is
 * stored in the shared App settings as the combo box index. It is read when the window opens and
 * written only by OK, and callers learn whether OK was pressed through GetResult rather than
 * DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace MelmeNex.Dialogs {
    public partial class EmailLogsDialog : Window {
        private App pApp = Application.Current as App;
        /// <summary>
        /// Stays false unless OK is pressed, so closing the window any other way reports no change.
        /// </summary>
        private Boolean res = false;

        public EmailLogsDialog() {
            InitializeComponent();
            FrequencyTitle.Text = Properties.Resources.FrequencyString;
            title.Text = Properties.Resources.EmailUserLogDataString;
            okStack.okButton.title.Text = Properties.Resources.OkString;
            okStack.cancelButton.title.Text = Properties.Resources.CancelString;
            okStack.okButton.hitButton.Click += new RoutedEventHandler(OnOkButton);
            okStack.cancelButton.hitButton.Click += new RoutedEventHandler(OnCancelButton);
            List<String> items = new List<String>();
            items.Add(Properties.Resources.DailyString);
            items.Add(Properties.Resources.WeeklyString);
            items.Add(Properties.Resources.MonthlyString);
            FrequencyCombo.ItemsSource = items;
            // If reading or applying the stored index throws, the combo falls back to the first
            // item, Daily.
            try {
                FrequencyCombo.SelectedIndex = pApp.appSettings.LogEmailInfoFrequency;
            } catch {
                FrequencyCombo.SelectedIndex = 0;
            }
        }

        private void OnCancelButton(object sender, RoutedEventArgs e) {
            Close();
        }

        private void OnOkButton(object sender, RoutedEventArgs e) {
            res = true;
            // The saved number is the position in the list built above: 0 daily, 1 weekly, 2
            // monthly.
            pApp.appSettings.LogEmailInfoFrequency = FrequencyCombo.SelectedIndex;
            Close();
        }

        public Boolean GetResult() {
            return res;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            Left = SystemParameters.PrimaryScreenWidth / 2 - this.Width / 2;

        }
    }
}
