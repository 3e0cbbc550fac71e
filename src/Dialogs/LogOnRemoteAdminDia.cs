/*
 * Collects administrator log-on details for a remote system: the system address and port are
 * picked from lists the caller supplies, and the name and password are typed in. OK closes the
 * dialog with a true dialog result only once both the name and the password contain something
 * other than white space.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace MelmeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for LogOnRemoteAdminDia.xaml
    /// </summary>
    public partial class LogOnRemoteAdminDia : System.Windows.Window
    {
        public LogOnRemoteAdminDia(List<string> ipList, List<string> portList)
        {
            InitializeComponent();

            this.title.Text = Properties.Resources.LogonString;
            this.IpCombo.title.Text = Properties.Resources.SystemIPString;
            this.UserNameControl.title.Text = Properties.Resources.AdministratorString;
            this.PasswordControl.title.Text = Properties.Resources.PasswordString;
            this.okStack.okButton.hitButton.Click += OnOkButton;
            this.PortCombo.title.Text = Properties.Resources.PortNumberString;

            // A null or empty list leaves its combo box without entries.
            if (ipList != null && ipList.Count > 0)
            {
                foreach (var ip in ipList)
                {
                    IpCombo.cBox.Items.Add(ip);
                }
            }

            if (portList != null && portList.Count > 0)
            {
                foreach (var port in portList)
                {
                    PortCombo.cBox.Items.Add(port);
                }
            }
        }

        private void OnOkButton(object sender, RoutedEventArgs e)
        {
            // The checks run in order, so a missing name is reported before the password is looked
            // at.
            if(String.IsNullOrWhiteSpace(UserNameControl.tBox.Text))
            {
                MessageBox.Show(Properties.Resources.NameCannotBeEmptyString);
                return;
            }

            if (String.IsNullOrWhiteSpace(PasswordControl.tBox.Password))
            {
                MessageBox.Show(Properties.Resources.PasswordCannotBeEmptyString);
                return;
            }

            this.DialogResult = true;
            this.Close();
        }
    }
}
