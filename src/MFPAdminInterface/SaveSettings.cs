using System.Collections.Generic;
using MelmeNex;

namespace MFPAdminInterface
{
    /// <summary>
    /// Everything read from or sent to an MFP system controller, and what a settings file holds.
    /// </summary>
    public class SaveSettings
    {
        public List<User> userList;
        public int noOfUsers;
        public AllUsersSettings allUsersSettings;
        public KeyOperatorInformation keyOperator;
        public List<Preset> presetList;
        /// <summary>
        /// A List&lt;MyTreeNode&lt;string&gt;&gt; written with BinaryFormatter.
        /// </summary>
        public byte[] folderTree;
    }
}
