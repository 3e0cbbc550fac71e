/*
 * Holds user accounts and their scan, network folder, email and cloud settings. User wraps most of
 * its settings in properties whose setters raise the public modified flag that IsModified reports,
 * while plain public fields such as the email settings change without raising it. Users keeps the
 * accounts in one list and looks them up by exact name. UsersFolderItem describes one entry in a
 * user's userFolders list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Windows.Automation.Peers;
using Microsoft.Win32;
using System.Security.Policy;
using System.Xml.Serialization;
using MFPAdminInterface;
using System.Xml.Linq;
using System.Diagnostics.Eventing.Reader;



namespace MelmeNex
{
    /// <summary>
    /// One folder entry for a user. Its fields are plain and untracked, so editing an entry does
    /// not set the owning User's modified flag.
    /// </summary>
    public class UsersFolderItem
    {
        public bool isUsersHomeFolder = false;
        public bool isFavourite = false;
        public bool isDisplayed = true;
        public bool isNetworkFolder = false;
        public folderShareType userfoldershareType;
        public string folderName = "";
        public string displayName = "";
        public string id = "";

        public string userCredenatialsName = "";
        public string userCredentialsPasswordSec = "";
        public string userCredentialsDomain = "";
        public string networkServer = "";
    }



    /// <summary>
    /// An account record. Field initializers give a new user the name "Default" and empty folder
    /// and credential strings, while the pass and sPass arrays start as null.
    /// </summary>
    public class User
    {
        string _name = "Default";
        string _pin = "zzzz";
        string _scanFolder = "";
        string _networkServer = "";


        string _networkScanFolder = "";



        string _userCredenatialsName = "";
        string _userCredentialsPasswordSec = "";
        string _userCredentialsDomain = "";
        string _userSecDesSecString = "";

        public string lastUsedEmailRecipiant = "";
        public string userEmailAddress = "";
        public string userEmailPasswordSec = "";
        public string userEmailUser = "";

        CloudServiceName _lastUsedCloudSevice = CloudServiceName.CSN_ANY;

        /// <summary>
        /// The setter marks the user as modified, like the other property setters in this class.
        /// </summary>
        public string userSecDesSecString
        {
            get { return _userSecDesSecString; }
            set
            {
                _userSecDesSecString = value;
                modified = true;
            }

        }

        public UserLevel userLevel;
        public UserType userType;

        /// <summary>
        /// These arrays are held by reference: the setter stores the caller's array and the getter
        /// returns that same array. Changing bytes in place therefore does not set modified.
        /// </summary>
        private byte[] _pass;
        private byte[] _sPass;
        bool _activeDirectoryUseHomeDirectory = false;
        bool _useScanFolderInfo = false;
        public List<string> emailRecipiantList;

        public bool useMyEmail = false;      

        public List<UsersFolderItem> userFolders;

        public bool userAllowedSharing = false;
      public string adminSecString;

        bool _useNetworkFolder;
        folderShareType _userfoldershareType;
        string _baseNetworkFolder;


        /// <summary>
        /// Set to true by every property setter in this class, even when the assigned value is
        /// unchanged. No member of User sets it back to false.
        /// </summary>
        public bool modified = false;

        public bool activeDirectoryUseHomeDirectory
        {
            get { return _activeDirectoryUseHomeDirectory; }
            set 
            {
                modified = true; 
                _activeDirectoryUseHomeDirectory = value;
            }

        }

        public bool useScanFolderInfo
        {
            get { return _useScanFolderInfo; }
            set
            {
                modified = true;
                _useScanFolderInfo = value;            
            }

        }

        public bool useNetworkFolder
        {
            get { return _useNetworkFolder; }
            set
            {
                _useNetworkFolder = value;

                modified = true;
            }          

        }

        public folderShareType userfoldershareType
        {
            get { return _userfoldershareType; }
            set
            {
                modified = true;
                _userfoldershareType = value;
            }

        }


        public string userCredenatialsName
        {
            get { return _userCredenatialsName; }
            set
            {
                modified = true;
                _userCredenatialsName = value;
            }

        }


        public string userCredentialsPasswordSec
        {
            get { return _userCredentialsPasswordSec; }
            set
            {
                modified = true;
                _userCredentialsPasswordSec = value;
            }

        }


        public string userCredentialsDomain
        {
            get { return _userCredentialsDomain; }
            set
            {
                modified = true;
                _userCredentialsDomain = value;
            }

        }

        public string networkServer
        {
            get { return _networkServer; }
            set
            {
                modified = true;
                _networkServer = value;
            }

        }

        public string baseNetworkFolder
        {
            get { return _baseNetworkFolder; }
            set
            {
                modified = true;
                _baseNetworkFolder= value;
            }

        }

        public string networkScanFolder
        {
            get { return _networkScanFolder; }
            set 
            {
                modified = true;
                _networkScanFolder = value; 
            }
            
        }

        public string scanFolder
        {
            get { return _scanFolder; }
            set 
            {
                modified = true;
                _scanFolder = value; 
            }
            
        }
        public string name
        {
            get { return _name;}
            set 
            {
                modified = true;
                _name = value; 
            }
        }

        public string pin
        {
            get { return _pin; }
            set
            {
                modified = true;
                _pin = value; 
            }
        }

        public byte[] pass
        {
            get { return _pass; }
            set 
            {
                modified = true;
                _pass = value; 
            }
        }

        public byte[] sPass
        {
            get { return _sPass; }
            set
            {
                modified = true;
                _sPass = value;
            }
        }

        public CloudServiceName lastUsedCloudService
        {
            get { return _lastUsedCloudSevice; }
            set
            {
                _lastUsedCloudSevice = value;
                modified = true;

            }
        }


        public bool IsModified()
        {
            return modified;
        }


        /// <summary>
        /// Gives every new user empty folder and recipient lists, so callers can add to them
        /// without null checks. The null tests always pass here because neither field has an
        /// initializer.
        /// </summary>
        public User()
        {
           
            if(userFolders==null)
            {
                userFolders = new List<UsersFolderItem>();
            }

            if (emailRecipiantList == null)
            {
                emailRecipiantList = new List<string>();
            }
        }

        /// <summary>
        /// Copies another user. Most values are assigned through property setters, so the new
        /// instance ends with modified set to true. The two lists are new, but the UsersFolderItem
        /// objects and the pass and sPass arrays are the same objects as in the source, so editing
        /// a folder item through either user changes both.
        /// </summary>
        public User(User u)
        {
            if (userFolders == null)
            {
                userFolders = new List<UsersFolderItem>();
            }

            if (emailRecipiantList == null)
            {
                emailRecipiantList = new List<string>();
            }

            userLevel = u.userLevel;
            if (u.emailRecipiantList.Count > 0)
            {
                for (int i = 0; i < (u.emailRecipiantList.Count);i++)
                {
                    emailRecipiantList.Add(u.emailRecipiantList[i]);

                }

            }

            if (u.userFolders.Count > 0)
            {
                for (int i = 0; i < (u.userFolders.Count); i++)
                {
                    userFolders.Add(u.userFolders[i]);

                }

            }

            userType = u.userType;
            lastUsedEmailRecipiant = u.lastUsedEmailRecipiant;
            useMyEmail = u.useMyEmail;
            userEmailAddress = u.userEmailAddress;
            userEmailUser = u.userEmailUser;
            userEmailPasswordSec = u.userEmailPasswordSec;

            useScanFolderInfo = u.useScanFolderInfo;
            activeDirectoryUseHomeDirectory = u.activeDirectoryUseHomeDirectory;

            useNetworkFolder = u.useNetworkFolder;
            userfoldershareType = u.userfoldershareType;
            userCredenatialsName = u.userCredenatialsName;
            userCredentialsPasswordSec = u.userCredentialsPasswordSec;
            userCredentialsDomain = u.userCredentialsDomain;
            networkServer = u.networkServer;


            baseNetworkFolder = u.baseNetworkFolder;
            networkScanFolder = u.networkScanFolder;
            scanFolder = u.scanFolder;
            name = u.name;
            pin = u.pin;
            sPass = u.sPass;
            pass = u.pass;
            userAllowedSharing = u.userAllowedSharing;

         

        }


   

    }

    /// <summary>
    /// Holds all user accounts in one list. AddUser appends without checking names, and when two
    /// users share a name, GetUserInfo returns the earlier one.
    /// </summary>
    public class Users
    {
        public List<User> usersList = new List<User>();

        public Users()
        {

        }

        public void AddUser(User user)
        {
            usersList.Add(user);
        }

        /// <summary>
        /// Removes the first entry equal to u. User does not override Equals, so this matches the
        /// same instance, not another user with the same name.
        /// </summary>
        public void RemoveUserFromList(User u)
        {
            usersList.Remove(u);
        }


        /// <summary>
        /// Returns true as soon as a user other than the one named "Default" has Administrator
        /// level. Example: "Default" as Administrator plus "Scan1" as a non-administrator gives
        /// false; adding "Scan2" as Administrator gives true. An empty list also gives false.
        /// </summary>
        public bool CheckForAdministrator()
        {
            if(usersList.Count>0)
            {
                for (int i = 0; i < usersList.Count;i++)
                {
                    if ((usersList[i].name != "Default") && (usersList[i].userLevel == UserLevel.Administrator))
                        return true;
                }              
            }
            else
            {
                return false;
            }
            return false;
        }
        /// <summary>
        /// Returns the first user whose name equals userName in an exact, case-sensitive
        /// comparison. Returns null for a null name, an empty list or no match.
        /// </summary>
        public User GetUserInfo(string userName)
        {
            if (userName == null)
                return null;

            if (usersList.Count > 0)
            {
                for (int i = 0; i < usersList.Count; i++) 
                {
                    bool isVerified = true;
                    // userName is already known to be non-null here, so only the name comparison
                    // decides.
                    if ((userName != null) && (usersList[i].name != userName))
                        isVerified = false;

                    if (isVerified)
                    {
                        return usersList[i];
                    }

                }
            }

            return null;
        }


       

    }
}
