/*
 * Connects the process to a network share under given credentials through the native mpr.dll
 * connection calls, and cancels that connection again. Connect turns the user, password and domain
 * into a credential, stores the share name in _networkName, then asks Windows to add the
 * connection. Close, Dispose and the finalizer all read _networkName and cancel that connection
 * with force. So Connect must run first for them to do anything. GetServerPath is a separate
 * helper that joins a server path and a folder with a single separator.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;

namespace MelmeNex
{
    public class ConnectToSharedFolder : IDisposable
    {
        /// <summary>
        /// Stays null until Connect gets past its checks, and is never cleared afterwards.
        /// </summary>
        private string _networkName;

        public enum ResourceType : int
        {
            Any = 0x0,
            Disk = 0x00000001,
            Print = 0x00000002,
            Reserved = 0x00000008
        }

        public enum ResourceScope : int
        {
            Connected = 0x00000001,
            GlobalNetwork = 0x00000002,
            Remembered = 0x00000003,
            Recent = 0x00000004,
            Context = 0x00000005
        }

        public enum ResourceDisplaytype : int
        {
            Generic = 0x0,
            Domain = 0x00000001,
            Server = 0x00000002,
            Share = 0x00000003,
            File = 0x00000004,
            Group = 0x00000005,
            Network = 0x00000006,
            Root = 0x00000007,
            Shareadmin = 0x00000008,
            Directory = 0x00000009,
            Tree = 0x0000000a,
            Ndscontainer = 0x0000000b
        }


        /// <summary>
        /// NETRESOURCE - helper struct that respresents the native NETRESOURCE struct 
        /// http://msdn.microsoft.com/en-us/library/windows/desktop/aa385353(v=vs.85).aspx
        /// </summary>
        private struct NetResource
        {
            /// <summary>
            /// The native call receives this struct directly, so the field order has to match the
            /// native NETRESOURCE layout.
            /// </summary>
            public ResourceScope Scope;
            public ResourceType ResourceType;
            public ResourceDisplaytype DisplayType;
            /// <summary>
            /// Connect never sets this field, so it stays 0.
            /// </summary>
            public int usage;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string LocalName;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string RemoteName;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string Comment;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string Provider;
         };

        #region Native methods

        // http://msdn.microsoft.com/en-us/library/windows/desktop/aa385413(v=vs.85).aspx
        [DllImport("mpr.dll", EntryPoint = "WNetAddConnection2W")]
        static extern int WNetAddConnection2W(ref NetResource netResource,
            [MarshalAs(UnmanagedType.LPWStr)] string password,
            [MarshalAs(UnmanagedType.LPWStr)] string username, int flags);

        // http://msdn.microsoft.com/en-us/library/windows/desktop/aa385427(v=vs.85).aspx
        [DllImport("mpr.dll", EntryPoint = "WNetCancelConnection2W")]
        static extern int WNetCancelConnection2W([MarshalAs(UnmanagedType.LPWStr)] string name, int flags, bool force);
        #endregion

        public ConnectToSharedFolder()
        {
        }


        /// <summary>
        /// Example: "\\srv\" with "\data" strips the folder's leading separator and gives
        /// "\\srv\data". "\\srv" with "data" inserts a backslash, and "\\srv" with "" returns
        /// "\\srv" unchanged.
        /// </summary>
        public static string GetServerPath(string server, string folder)
        {
            if (server.EndsWith(@"/") == true || server.EndsWith(@"\") == true)
            {
                if (folder.StartsWith(@"/") == true || folder.StartsWith(@"\") == true)
                {
                    // The method recurses, so each pass removes one more leading separator until
                    // none are left.
                    return GetServerPath(server, folder.Remove(0, 1));
                }
                else
                {
                    return server + folder;
                }
            }
            else
            {
                if (folder.StartsWith(@"/") == true || folder.StartsWith(@"\") == true)
                {
                    // The folder already starts with a separator, so the two strings are joined
                    // without adding another.
                    return server + folder;
                }
                else
                {
                    if (folder != "")
                    {
                        return server + @"\" + folder;
                    }
                    else
                    {
                        return server;
                    }
                }
            }
        }


        public static System.Net.NetworkCredential MakeNetworkCredentials(string userName, string password, string domain)
        {
            System.Net.NetworkCredential credentials;
            // A blank or whitespace domain uses the two-argument constructor, which leaves Domain
            // empty.
            if (string.IsNullOrWhiteSpace(domain))
            {
                credentials = new System.Net.NetworkCredential(userName, password);
            }
            else
            {
                credentials = new System.Net.NetworkCredential(userName, password, domain);
            }
            return credentials;
        }

        public bool Connect(string networkName, string userName, string password, string domain)
        {
            if (string.IsNullOrEmpty(networkName))
            {
                return false;
            }

            var credentials = ConnectToSharedFolder.MakeNetworkCredentials(userName, password, domain);

            if (credentials == null)
            {
                return false;
            }

            try
            {
                // The name is stored before the native call, so Dispose cancels it even when
                // adding the connection fails.
                _networkName = networkName;

                var netResource = new NetResource()
                {
                    Scope = ResourceScope.GlobalNetwork,
                    ResourceType = ResourceType.Disk,
                    DisplayType = ResourceDisplaytype.Share,
                    RemoteName = networkName
                };

                var userNameCredential = string.IsNullOrEmpty(credentials.Domain) ? credentials.UserName : string.Format(@"{0}\{1}", credentials.Domain, credentials.UserName);

                // Flags 0 requests a plain connection. The native signature takes the password
                // before the user name.
                int result = ConnectToSharedFolder.WNetAddConnection2W(ref netResource, credentials.Password, userNameCredential, 0);
                // Returns true without showing an error. Because _networkName is set, a later
                // Dispose also cancels this existing connection.
                if (result == 1219)
                {
                    //connection already in use - existing credentials
                    return true;
                }

                if (result != 0)
                {
                    // Any other nonzero code shows the message text followed by the numeric code
                    // in a box on the default desktop.
                    MessageBox.Show(FormatWindowsErrorMessage.GetMessageStr(result) + " " + result.ToString(), null, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.OK, MessageBoxOptions.DefaultDesktopOnly);
                    return false;
                }
            }
            catch 
            {
                // Any exception thrown during the attempt is swallowed and reported only as false.
                return false;
            }
            return true;
        }

        #region IDisposable

        ~ConnectToSharedFolder()
        {
            // An instance that is never disposed still cancels its connection when it is
            // finalized.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // Without this, the finalizer would run Dispose(false) and cancel the connection a
            // second time.
            GC.SuppressFinalize(this);
        }

        public void Close()
        {
            // Close does not clear _networkName, so a later Dispose cancels the same name again.
            if (!string.IsNullOrWhiteSpace(_networkName))
            {
                ConnectToSharedFolder.Close(_networkName);
            }
        }

        public static void Close(string netName)
        {
            try
            {
                // Force true cancels the connection even while files on it are still open. The
                // return code is ignored.
                ConnectToSharedFolder.WNetCancelConnection2W(netName, 0, true);
            }
            catch 
            { 
                // Ignore exception
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The disposing flag is not checked, so explicit disposal and finalization behave the
            // same. Unlike Close, this check lets an empty name through.
            if (_networkName != null)
            {
                ConnectToSharedFolder.Close(_networkName);
            }
        }

        #endregion
    }
}
