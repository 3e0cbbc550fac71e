/*
 * Lists the remote system folders found under the configured location and lets the user pick one.
 * The constructor shows a wait title and disables the window. Window_Loaded resolves serverPath
 * and starts a worker thread, which either connects to the network share with the stored
 * credentials or uses the local folder, then scans it with GetRemoteSystems. The worker passes its
 * result to UpdateServerUIList, which runs on the UI thread to fill the list or show the
 * transfer-failed message. On OK the picked folder name is left in selectedSystem, and serverPath
 * holds the root it came from, for the caller to read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;

namespace MelmeNex.Dialogs
{
    /// <summary>
    /// Interaction logic for RemoteMFPSystemListDia.xaml
    /// </summary>
    public partial class RemoteMFPSystemListDia : Window
    {
        private MainWindow mw;

        /// <summary>
        /// Name of the chosen folder, not a full path; set only when OK is pressed with an item
        /// selected.
        /// </summary>
        internal string selectedSystem;
        /// <summary>
        /// Root that was scanned: the share path built from the server and sub folder, or the local
        /// folder in local mode.
        /// </summary>
        internal string serverPath;

        public RemoteMFPSystemListDia()
        {
            mw = (MainWindow)Application.Current.MainWindow;

            InitializeComponent();

            okButton.Content = MelmeNex.Properties.Resources.OkString;
            cancelButton.Content = MelmeNex.Properties.Resources.CancelString;
            okButton.Click += new RoutedEventHandler(OnOkButton);
            okButton.IsDefault = true;
            cancelButton.Click += new RoutedEventHandler(OnCancelButton);

            title.Text = MelmeNex.Properties.Resources.PleaseWaitString;
            IsEnabled = false;
        }

        /// <summary>
        /// Appends to the items already in the list without clearing them.
        /// </summary>
        public void SetList(List<string> strList)
        {
            foreach (var str in strList)
            {
                systemList.Items.Add(str);
            }
        }

        /// <summary>
        /// Closes without setting DialogResult, so ShowDialog returns false and selectedSystem
        /// stays unset.
        /// </summary>
        private void OnCancelButton(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void OnOkButton(object sender, RoutedEventArgs e)
        {
            // With nothing selected, OK does nothing and the dialog stays open.
            if(systemList.SelectedIndex >= 0)
            {
                selectedSystem = systemList.SelectedItem.ToString();
            }
            else
            {
                return;
            }

            DialogResult = true;
            Close();
        }

        //password for common shared folder

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Built even in local mode; in that case the worker replaces it with the local folder.
            serverPath = ConnectToSharedFolder.GetServerPath(mw.adminSettings.remoteAdminNetworkFolderServerName, mw.adminSettings.remoteAdminNetworkFolderSubFolderName);

            Thread thread = new Thread(() =>
            {
                if (mw.adminSettings.remoteAdminUseNetworkFolder)
                {
                    // The connector exists only for the connect and the scan, and it is disposed
                    // when this block ends.
                    using (var connector = new ConnectToSharedFolder())
                    {
                        int errNumber = 0;
                        bool loggedon = connector.Connect(serverPath,
                                                          mw.adminSettings.remoteAdminFolderCredenatialsName,
                                                          SecString.Decrypt(mw.adminSettings.remoteAdminFolderCredentialsPasswordSec),
                                                          mw.adminSettings.remoteAdminFolderCredentialsFolderDomain);
                        // A failed login, like a failed scan, shows the transfer-failed message.
                        if (loggedon)
                        {
                            try
                            {
                                // get valid mfp system directories
                                List<string> directories = GetRemoteSystems(serverPath);
                                // Reaching the share but finding no qualifying folder is reported
                                // as error 1 as well.
                                if (directories.Count == 0)
                                {
                                    errNumber = 1;
                                }

                                UpdateServerUIList(errNumber, directories);
                            }
                            catch (Exception)
                            {
                                // Any exception from the scan, such as a sub folder that does not
                                // exist, becomes error 1 with an empty list.
                                UpdateServerUIList(1, new List<string>());
                            }
                        }
                        else
                        {
                            UpdateServerUIList(1, new List<string>());
                        }
                    }
                }
                else
                {
                    // local files

                    int errNumber = 0;
                    serverPath = mw.adminSettings.remoteAdminFolderLocalFolder;
                    // get valid mfp system directories; a folder that is not set or not there
                    // has none
                    List<string> directories;
                    try
                    {
                        directories = GetRemoteSystems(serverPath);
                    }
                    catch (Exception)
                    {
                        directories = new List<string>();
                    }
                    if (directories.Count == 0)
                    {
                        errNumber = 1;
                    }

                    UpdateServerUIList(errNumber, directories);
                }
            });

            thread.Start();
            IsEnabled = true;
        }

        /// <summary>
        /// Returns the names of the direct subfolders that hold a fromController folder containing
        /// savesettingsdata.indat. With subfolders A and B where only
        /// A\fromController\savesettingsdata.indat exists, the result is ["A"]. GetDirectories
        /// throws when the root is missing or unreadable, and both callers catch that.
        /// </summary>
        private List<string> GetRemoteSystems(string sytemspath)
        {
            DirectoryInfo dirinfo = new DirectoryInfo(sytemspath);
            DirectoryInfo[] Dir = dirinfo.GetDirectories();
            List<string> retDirectories = new List<string>();
            if (Dir.Length > 0)
            {
                // list directory
                foreach (DirectoryInfo d in Dir)
                {
                    string controllerPath = d.FullName + "\\fromController";
                    if (Directory.Exists(controllerPath))
                    {
                        if(File.Exists(controllerPath + "\\savesettingsdata.indat"))
                        {
                            retDirectories.Add(d.Name);
                        }
                    }
                }
            }

            return retDirectories;
        }

        /// <summary>
        /// Runs on the UI thread through Dispatcher.Invoke, which blocks the worker until this
        /// finishes, including while the failure message box is open. Error 0 sets the list title
        /// and adds the folders, error 1 shows the transfer-failed message, and every path ends
        /// with the window enabled.
        /// </summary>
        private void UpdateServerUIList(int errNumber, List<string> validDirectories)
        {
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                    (Action)(() =>
                                                    {
                                                        if (errNumber == 0)
                                                        {
                                                            title.Text = MelmeNex.Properties.Resources.SystemSettingsString + " [" + MelmeNex.Properties.Resources.SystemMacAddress + "]";
                                                            if (validDirectories.Count > 0)
                                                            {
                                                                SetList(validDirectories);
                                                            }

                                                            IsEnabled = true;
                                                        }
                                                        else if (errNumber == 1)
                                                        {
                                                            MessageBox.Show(MelmeNex.Properties.Resources.DataTransferFailedString);
                                                            IsEnabled = true;
                                                        }

                                                        IsEnabled = true;
                                                    }));
        }
    }
}
