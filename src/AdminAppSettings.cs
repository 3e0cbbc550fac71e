using System;
using System.Collections.Generic;
using System.Xml.Serialization;


namespace MelmeNex {
    public class AdminAppSettings {
        public List<String> mfpIpAdresses = new List<String>();
        public List<String> ports = new List<String>();
        public string language;
        /// <summary>
        /// LAN: log on to the controller over the network; otherwise offsite, through the files in
        /// a shared folder (remoteAdminUseNetworkFolder) or a local one.
        /// </summary>
        public bool remoteAdminIsLAN = true;
        public bool remoteAdminUseNetworkFolder;
        public string remoteAdminNetworkFolderServerName = "";
        public string remoteAdminNetworkFolderSubFolderName = "";
        public string remoteAdminFolderCredenatialsName = "";
        /// <summary>
        /// SecString output.
        /// </summary>
        public string remoteAdminFolderCredentialsPasswordSec = "";
        public string remoteAdminFolderCredentialsFolderDomain = "";
        public string remoteAdminFolderLocalFolder = "";
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to load saved settings.
        /// </summary>
        public AdminAppSettings() {
        }
    }
}
