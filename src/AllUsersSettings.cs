/*
 * Holds system-wide options as plain public fields with no logic: which carousel functions and
 * paper-size families are on, six custom paper sizes, the time-out and accounting flags, the info
 * and default e-mail accounts, the default scan folder and its share credentials, default preset
 * names, and the online update and remote admin folders. It travels as
 * SaveSettings.allUsersSettings, so it goes out inside GetSettings and settings files and comes
 * back whole through UpdateAppSettings, where AdminService replaces the stored object instead of
 * merging fields.
 */
namespace MelmeNex
{
    /// <summary>
    /// The system's settings for every user, as the MFP system controller and a settings file hold
    /// them. Public fields with a parameterless constructor, so XmlSerializer writes them all.
    /// </summary>
    public class AllUsersSettings
    {
        public bool carouselCopyActive;
        public bool carouselScanToPCActive;
        public bool carouselPrintActive;
        public bool carouselEditActive;
        public bool carouselCopyAndArchiveActive;

        public bool papersizesISOActive;
        public bool papersizesANSIActive;
        public bool papersizesARCHActive;
        public bool papersizesJISBActive;
        public bool papersizesCUSTOMActive;
        public userPaperSizeMM userSize1;
        public userPaperSizeMM userSize2;
        public userPaperSizeMM userSize3;
        public userPaperSizeMM userSize4;
        public userPaperSizeMM userSize5;
        public userPaperSizeMM userSize6;

        public bool scanEjectRear;
        public bool useScannerAutoSize;
        public bool slideMenus;
        public bool usesMM;
        /// <summary>
        /// A new object keeps 5 here, and so does one that XmlSerializer reads from XML lacking
        /// this element, because the initializer runs in the parameterless constructor before the
        /// elements that were read are set.
        /// </summary>
        public int TimeOutMins = 5;
        public bool UsersActive;
        /// <summary>
        /// SettingsViewData.accountingOn shows this flag as an On/Off label, but setting the field
        /// raises no change notice, so the view updates only when SettingsViewData raises its
        /// properties again.
        /// </summary>
        public bool accountingActive;
        public bool allowPrinterHelp;

        public bool useSSLInfoEmail;
        /// <summary>
        /// The string fields start as "" instead of null, so code reading a freshly built instance
        /// gets an empty string.
        /// </summary>
        public string InfoEmailServer = "";
        public string InfoFromEmailAddress = "";
        public string InfoEmailServerPort = "";
        public string InfoEmailDomain = "";
        public string InfoEmailPasswordSec = "";
        public int LogEmailInfoFrequency;

        public bool emailDetailsSet;
        public string SMTPSever = "";
        public int SMTPSeverPort;
        public string DefaultEmailAddress = "";
        public string DefaultEmailDomain = "";
        public string DefaultEmailUser = "";
        public string DefaultEmailSec = "";
        public string DefaultEmailMessageBlock = "";
        public string DefaultEmailSubject = "";
        public bool DefaultEmailSetForPowerUsers;
        public bool DefaultEmailSetForUsers;
        public bool DefaultEmailPasswordStored;
        public bool DefaultEmailUseSSL;
        public int DefaultEmailMaxAttachSizeMB = 10;
        public bool DefaultMaxAttachAutoReduce;

        public bool isDefaultScanFolderNetwork;
        public bool allowLocalFolderBrowsing;
        public string defaultScanFolder = "";
        public string defaultNetworkServer = "";
        public string defaultNetworkScanFolder = "";
        public string defaultUserCredenatialsName = "";
        public string defaultUserCredentialsPasswordSec = "";
        public string defaultUserCredentialsDomain = "";
        public folderShareType defaultFoldershareType;

        public string defaultPresetNameSCAN = "";
        public string defaultPresetNameCOPY = "";
        public string defaultPresetNameCopyArchive = "";
        public string defaultLongScanPresetName = "";

        public ONLINEUPDATE onlineupdate;
        public ONLINEUPDATE_LOCATION onlineupdateLocation;
        public string updateServerName = "";
        public string updateServerFolder = "";
        public string updateServerCredenatialsName = "";
        public string updateServerCredentialsPasswordSec = "";
        public string updateServerCredentialsDomain = "";

        public string remoteAdminNetworkFolderServerName = "";
        public string remoteAdminNetworkFolderSubFolderName = "";
        public string remoteAdminFolderCredenatialsName = "";
        public string remoteAdminFolderCredentialsPasswordSec = "";
        public string remoteAdminFolderCredentialsFolderDomain = "";

        /// <summary>
        /// AdminService builds one with this constructor when its settings file has none, so each
        /// field then holds its initializer value or its type's default.
        /// </summary>
        public AllUsersSettings()
        {
        }
    }
}
