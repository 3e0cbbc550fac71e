/*
 * Logs an administrator in from a local settings file. The typed password serves two roles: it is
 * the key that decrypts the file, and it is checked against the stored hash of the matching
 * administrator account. The decrypted settings are kept in ss, and any failure resets ss to null
 * so the next OK click tries again. On success the result is set to true and the credentials are
 * passed to the main window.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;
using MFPAdminInterface;

namespace MelmeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for LogOnOffsite.xaml
    /// </summary>
    public partial class LogOnOffsite : Window
    {
        /// <summary>
        /// Holds the settings once they are decrypted, and is non-null only after a load that did
        /// not throw.
        /// </summary>
        internal SaveSettings ss = null;
        string settingsFile = null;

        internal LogOnOffsite(string settingFileStr)
        {
            InitializeComponent();
            UserNameControl.title.Text = Properties.Resources.AdministratorString;
            PasswordControl.title.Text = Properties.Resources.PasswordString;
            okStack.okButton.title.Text = Properties.Resources.OkString;
            okStack.cancelButton.title.Text = Properties.Resources.CancelString;
            okStack.okButton.hitButton.Click += OnOkButton;
            okStack.cancelButton.hitButton.Click += OnCancelButton;
            title.Text = Properties.Resources.SystemAdministrationString;
            settingsFile = settingFileStr;
        }

        private void OnCancelButton(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OnOkButton(object sender, RoutedEventArgs e)
        {
            try
            {
                // The file is only read and decrypted while ss is empty.
                if (ss == null)
                {
                    using (System.IO.FileStream fileStream = new System.IO.FileStream(settingsFile, System.IO.FileMode.Open))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            // The decrypted XML goes into memory, and the stream is rewound so the
                            // serializer reads it from the start.
                            EncryptStream.Decrypt(fileStream, ms, PasswordControl.tBox.Password);
                            ms.Seek(0, SeekOrigin.Begin);
                            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(SaveSettings));
                            ss = (SaveSettings)serializer.Deserialize(ms);

                            if (ss != null)
                            {
                                // The user list is only scanned, and the window only closed, when
                                // the settings report at least one user.
                                if (ss.noOfUsers > 0)
                                {
                                    foreach (User u in ss.userList)
                                    {
                                        // Only administrator accounts are compared, so a user of
                                        // another level with the same name never matches.
                                        if ((LevelType)u.userLevel == MFPAdminInterface.LevelType.Administrator)
                                        {
                                            if (u.name == UserNameControl.tBox.Text)
                                            {
                                                // The hash check uses the stored salt-like value
                                                // sPass and the stored hash pass for that user.
                                                if (new Hash().CheckHashPassword(PasswordControl.tBox.Password, u.sPass, u.pass) == true)
                                                {
                                                    this.DialogResult = true;
                                                    MainWindow m = (MainWindow)Application.Current.MainWindow;
                                                    m.SetClientCredentials(UserNameControl.tBox.Text, PasswordControl.tBox.Password, "", "");
                                                }
                                                // The scan stops at the first administrator whose
                                                // name matches, whether or not the password check
                                                // passed.
                                                break;
                                            }
                                        }
                                    }
                                    // The window closes after the scan, and DialogResult is true
                                    // only if the password check passed.
                                    this.Close();
                                }
                            }
                            
                        }
                    }                    
                }
            }
            catch (Exception)
            {
                ss = null;
                MessageBox.Show(Properties.Resources.DataTransferFailedString);
            }
        }
    }
}
