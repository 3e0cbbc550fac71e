/*
 * Holds the shared state of the admin interface (settings, users, presets and key operator
 * details) and the helpers that read, check and change it. Setters write straight into
 * appSettings, users and presets, so every later getter sees the change. The user checks report
 * name clashes through errorString without changing anything. SaveUser hashes the PIN of an
 * eligible administrator before adding the user. Preset deletions are staged: DeletePreset moves a
 * preset from the live list into deletePresetList, which keeps it until ClearDeletePresetList
 * empties it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Threading;
using MFPAdminInterface;

namespace MelmeNex
{
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// Backing store for most getters and setters below, which read and write its fields
        /// directly.
        /// </summary>
        internal AllUsersSettings appSettings = new AllUsersSettings();
        internal string restrictedScanFolder = "D:\\MFP\\";
        internal Users users = new Users();
        internal Presets presets = new Presets();        
        /// <summary>
        /// Holds the presets that DeletePreset has taken out of presets.PresetsList. It stays
        /// filled until ClearDeletePresetList runs.
        /// </summary>
        internal List<Preset> deletePresetList = new List<Preset>();
        internal KeyOperatorInformation keyOperatorInfo = new KeyOperatorInformation();

        /// <summary>
        /// Returns the localized On or Off resource string for a flag.
        /// </summary>
        public string BooltoOnOffStr(bool v)
        {
            return v ? MelmeNex.Properties.Resources.OnString : MelmeNex.Properties.Resources.OffString;
        }     
        /// <summary>
        /// Copies the five carousel flags out of appSettings as they are at the time of the call.
        /// </summary>
        public void GetFunctionsAvailable(out bool copyActive, out bool scanActive, out bool printActive, out bool editActive, out bool archiveActive)
        {
            copyActive = this.appSettings.carouselCopyActive;
            scanActive = this.appSettings.carouselScanToPCActive;
            printActive = this.appSettings.carouselPrintActive;
            editActive = this.appSettings.carouselEditActive;
            archiveActive = this.appSettings.carouselCopyAndArchiveActive;
        }
        public void PaperSizesInfo(out bool iso, out bool ansi, out bool arch, out bool jisb, out bool custom)
        {
            iso = this.appSettings.papersizesISOActive;
            ansi = this.appSettings.papersizesANSIActive;
            arch = this.appSettings.papersizesARCHActive;
            jisb = this.appSettings.papersizesJISBActive;
            custom = this.appSettings.papersizesCUSTOMActive;
        }
        /// <summary>
        /// Takes a zero-based index: 0 gives userSize1 and 5 gives userSize6. Any other value,
        /// negative or above 5, falls back to userSize1.
        /// </summary>
        public userPaperSizeMM GetUserPaperSize(int num)
        {
            switch (num)
            {
                case 0: return appSettings.userSize1;
                case 1: return appSettings.userSize2;
                case 2: return appSettings.userSize3;
                case 3: return appSettings.userSize4;
                case 4: return appSettings.userSize5;
                case 5: return appSettings.userSize6;
                default : return appSettings.userSize1;
            }
        }
        /// <summary>
        /// Takes a one-based slot number: 1 writes userSize1 and 6 writes userSize6, setting both
        /// dimensions in millimetres. For any other number, such as 0 or 7, it returns false and
        /// changes nothing.
        /// </summary>
        public bool SetUserPaperSize(int paperSizeNum, double widthMM, double lengthMM)
        {
            switch (paperSizeNum)
            {
                case 1:
                    this.appSettings.userSize1.width = widthMM;
                    appSettings.userSize1.length = lengthMM;
                    break;
                case 2:
                    this.appSettings.userSize2.width = widthMM;
                    appSettings.userSize2.length = lengthMM;
                    break;
                case 3:
                    this.appSettings.userSize3.width = widthMM;
                    appSettings.userSize3.length = lengthMM;
                    break;
                case 4:
                    this.appSettings.userSize4.width = widthMM;
                    appSettings.userSize4.length = lengthMM;
                    break;
                case 5:
                    this.appSettings.userSize5.width = widthMM;
                    appSettings.userSize5.length = lengthMM;
                    break;
                case 6:
                    this.appSettings.userSize6.width = widthMM;
                    appSettings.userSize6.length = lengthMM;
                    break;
                default :
                    return false;
            }
            return true;
        }
        
        #region Key Operator Info
        /// <summary>
        /// Keeps the given object as the current key operator data. LoadKeyOperatorInfo returns
        /// whatever was last stored here, or the object created with the field if nothing was ever
        /// saved.
        /// </summary>
        internal void SaveKeyOperatorInformation(KeyOperatorInformation keyOp)
        {
            keyOperatorInfo = keyOp;
        }
        internal KeyOperatorInformation LoadKeyOperatorInfo()
        {
            return keyOperatorInfo;
        }
        #endregion
        #region Users
        /// <summary>
        /// Returns true at once when there are no users. Otherwise it walks the users and stops at
        /// the first clash, putting the matching resource message into errorString. On success
        /// errorString is left untouched.
        /// </summary>
        internal bool CheckNewUserDetailsOk(User newUser, ref string errorString)
        {
            if (users.usersList.Count == 0) return true;
            for (int c = 0; c < users.usersList.Count; c++)
            {
                if (users.usersList[c].name == newUser.name)
                {
                    errorString = MelmeNex.Properties.Resources.UserNameAlreadyUsedString;
                    return false;
                }
                if (newUser.pass != null)
                {
                    if (users.usersList[c].pass == newUser.pass)
                    {
                        errorString = MelmeNex.Properties.Resources.PasswordAlreadyUsedString;
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Only an exact match with HoldMediaString keeps the media in place (scanEjectRear false).
        /// Any other string, including null, selects rear eject.
        /// </summary>
        public void SetPostScanMediaHandling(string handling)
        {
            if (handling == MelmeNex.Properties.Resources.HoldMediaString) appSettings.scanEjectRear = false;
            else appSettings.scanEjectRear = true;
        }
        /// <summary>
        /// Turns the flag back into the display string that SetAutoSizeType reads: true gives
        /// StandardString and false gives QualityVHighString.
        /// </summary>
        public string GetAutoSizeStr()
        {
            if (appSettings.useScannerAutoSize) return MelmeNex.Properties.Resources.StandardString;
            else return MelmeNex.Properties.Resources.QualityVHighString;
        }
        public void SetAutoSizeType(string autoSizeTypeStr)
        {
            // Only StandardString turns scanner auto size on; every other string turns it off.
            if (autoSizeTypeStr == MelmeNex.Properties.Resources.StandardString) appSettings.useScannerAutoSize = true;
            else appSettings.useScannerAutoSize = false;
        }
        /// <summary>
        /// Joins a server and a folder with one separator between them. For example, "srv" +
        /// "scans" gives "srv\scans", and "srv\" + "/scans" gives "srv\scans". "srv" + "/scans"
        /// keeps the folder's own slash. With an empty folder, the server comes back unchanged.
        /// </summary>
        public string GetServerPath(string server, string folder)
        {
            string server_path = "";
            if (server.EndsWith("/") || server.EndsWith("\\"))
            {
                if (folder.StartsWith("/") || folder.StartsWith("\\"))
                {
                    // Drops one leading separator and tries again, so a folder starting with
                    // several separators loses one on each pass until none remain.
                    return GetServerPath(server, folder.Remove(0, 1));
                }
                else server_path = server + folder;
            }
            else if (folder.StartsWith("/") || folder.StartsWith("\\"))
            {
                server_path = server + folder;
            }
            else if (folder != "")
            {
                // Inserts a backslash whichever kind of separator the server string already uses.
                server = server + "\\";
                server_path = server + folder;
            }
            else server_path = server;
            return server_path;
        }
        /// <summary>
        /// Checks only the name. It returns false with the name-in-use message when any other user
        /// object in the list has the same name.
        /// </summary>
        public bool CheckEditUserOk(User user, ref string errorString)
        {
            for (int c = 0; c < users.usersList.Count; c++)
            {                
                // Compares by reference so the user being edited does not clash with its own name.
                if(user != users.usersList[c])
                {
                    if (user.name == users.usersList[c].name)
                    {
                        errorString = MelmeNex.Properties.Resources.UserNameAlreadyUsedString;
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Removes only the first user whose name equals text exactly. The break right after Remove
        /// leaves the foreach before the changed list is enumerated again, which would otherwise
        /// throw.
        /// </summary>
        internal void DeleteUser(string text)
        {
            if (users != null)
            {
                if (users.usersList != null)
                {
                    foreach (User u in users.usersList)
                    {
                        if (text == u.name)
                        {
                            users.usersList.Remove(u);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A user whose sPass is already set counts as hashed and is not hashed again. Users below
        /// administrator level, and the one named Default, are added as they are.
        /// </summary>
        internal void SaveUser(User newUser)
        {
            if (newUser.userLevel == UserLevel.Administrator && newUser.name != "Default" && newUser.sPass == null)
            {
                HashUserPass(newUser);              
            }
            users.AddUser(newUser);
        }
        /// <summary>
        /// Replaces the plain PIN with a hash: the hash goes into pass, the salt from HashPassword
        /// goes into sPass, and pin is emptied. The wait cursor is shown while the hash is computed
        /// and is reset afterwards.
        /// </summary>
        private void HashUserPass(User u)
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            Hash h = new Hash();
            byte[] salt;
            u.pass = h.HashPassword(u.pin, out salt);
            u.sPass = salt;
            u.pin = "";
            System.Windows.Input.Mouse.OverrideCursor = null;
        }
        /// <summary>
        /// Returns false for each listed character, which covers those Windows forbids in file
        /// names plus some punctuation. Any other character, including letters, digits and space,
        /// gives true.
        /// </summary>
        public bool CheckValidFileChar(char ch)
        {
            if (ch == Convert.ToChar(@">")) return false;
            if (ch == Convert.ToChar(@"<")) return false;
            if (ch == Convert.ToChar(@"¬")) return false;
            if (ch == Convert.ToChar(@"`")) return false;
            if (ch == Convert.ToChar(@"~")) return false;
            if (ch == Convert.ToChar(@"@")) return false;
            if (ch == Convert.ToChar(@"|")) return false;
            if (ch == Convert.ToChar(@"?")) return false;
            if (ch == Convert.ToChar(@"!")) return false;
            if (ch == Convert.ToChar(@"""")) return false;
            if (ch == Convert.ToChar(@"$")) return false;
            if (ch == Convert.ToChar(@"%")) return false;
            if (ch == Convert.ToChar(@"&")) return false;
            if (ch == Convert.ToChar(@",")) return false;
            if (ch == Convert.ToChar(@".")) return false;
            if (ch == Convert.ToChar(@"?")) return false;
            if (ch == Convert.ToChar(@"/")) return false;
            if (ch == Convert.ToChar(@"*")) return false;
            if (ch == Convert.ToChar(@":")) return false;
            if (ch == Convert.ToChar(@"/")) return false;
            if (ch == Convert.ToChar(@"\")) return false;
            return true;
        }
        /// <summary>
        /// Returns true when ch is allowed in a user name: it must pass CheckValidFileChar and must
        /// not be in the list below. For example, '#' passes the file check but is refused here.
        /// </summary>
        public bool CheckForUserNameForBadChars(char ch)
        {
            var valid = CheckValidFileChar(ch);
            // The extra characters rejected in user names, on top of those rejected by
            // CheckValidFileChar.
            var invalidChars = new[] {
                '#',',','+','"','<','>',';','/','\\','[',']',':','|','=','*','?','(',')','£','{','}'
            };
            if (!valid) return false;
            if (invalidChars.Contains(ch)) valid = false;
            return valid;
        }
        public bool IsValidEmailAddress(string email)
        {
            try
            {
                // MailAddress throws on null, empty or badly formed input, and the catch turns
                // that into false.
                var addr = new System.Net.Mail.MailAddress(email);
                return addr.Address == email;
            }
            catch 
            {
                return false;
            }
        }
        public bool IsValidEmailPort(int port)
        {
            var valid = false;
            // Accepts the TCP port range 1 to 65535; 0 and negative numbers are refused.
            if (port > 0 && port <= 65535) valid = true;
            return valid;
        }
        #endregion
        #region Settings
        /// <summary>
        /// Clamps the value before storing it, for example 90 becomes 60, and 0 or 1 become 2.
        /// </summary>
        public void SetAppTimer(int mins)
        {
            if (mins > 60) mins = 60;//max 60
            if (mins < 2) mins = 2; //min 2
            appSettings.TimeOutMins = mins;
        }
        /// <summary>
        /// Checks the server, then the sender address, then the port, and stops at the first
        /// failure, so at most one message box appears. Pass showMessage as false to check without
        /// any message. DefaultDesktopOnly shows the box on the active desktop without an owner
        /// window.
        /// </summary>
        internal bool CheckInfoEmailSettings(bool showMessage = true)
        {
            if (string.IsNullOrWhiteSpace(this.appSettings.InfoEmailServer))
            {
                if (showMessage)
                    System.Windows.MessageBox.Show(MelmeNex.Properties.Resources.ErrorInvalidServerString, null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.None, System.Windows.MessageBoxResult.OK, System.Windows.MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }
            if (!IsValidEmailAddress(appSettings.InfoFromEmailAddress))
            {
                if (showMessage)
                    System.Windows.MessageBox.Show(MelmeNex.Properties.Resources.ErrorInvalidEmailAdressString, null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.None, System.Windows.MessageBoxResult.OK, System.Windows.MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }
            if (!IsValidEmailPort(Convert.ToInt32(appSettings.InfoEmailServerPort)))
            {
                if (showMessage)
                    System.Windows.MessageBox.Show(MelmeNex.Properties.Resources.ErrorInvalidEmailPort, null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.None, System.Windows.MessageBoxResult.OK, System.Windows.MessageBoxOptions.DefaultDesktopOnly);
                return false;
            }

            return true;
        }
        #endregion
        public Preset GetPresetAdmin(string presetName, PresetType presetType)
        {
            return presets.GetPresetAdmin(presetName, presetType);
        }

        /// <summary>
        /// Records the preset before taking it out of the live list, so it can still be reached
        /// through deletePresetList after it leaves PresetsList.
        /// </summary>
        public void DeletePreset(Preset preset)
        {
            deletePresetList.Add(preset);
            presets.PresetsList.Remove(preset);
        }

        /// <summary>
        /// Empties the staged deletions. The presets in it are not put back into PresetsList.
        /// </summary>
        public void ClearDeletePresetList()
        {
            deletePresetList.Clear();
        }
    }
}
