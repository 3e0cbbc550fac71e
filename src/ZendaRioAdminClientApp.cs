using System.Windows;
using System.Windows.Controls;
using MFPAdminInterface;
using System.Net.Sockets;
using System.Security.Principal;
using System.IO;
using System.IO.Pipes;
using System.Security.AccessControl;
using Microsoft.Win32;
using System.Windows.Interop;
using System.Windows.Threading;

namespace MelmeNex
{
    /// <summary>
    /// Every enum in this file takes implicit values from zero in declaration order. Inserting,
    /// removing or reordering a member shifts the integer value of every member after it, so
    /// anything that holds these as integers would then read a different member.
    /// </summary>
    public enum PrintJustification
    {
        PRINT_JUSTIFY_LEFT,   //Left justified
        PRINT_JUSTIFY_CENTER, //Center justified
        PRINT_JUSTIFY_RIGHT   //Right justified
    }
    /// <summary>
    /// An unset field of this type defaults to zero, which is PRINTQUALITY_DEFAULT.
    /// </summary>
    public enum PrintQuality
    {
        PRINTQUALITY_DEFAULT, //Default (factory default) values for quality of print settings.

        PRINTQUALITY_FINE,    //Fine quality print settings.

        PRINTQUALITY_QUICK,   //Quick (draft) quality print settings.

        /// <summary>
        /// Custom quality print settings.
        /// </summary>
        PRINTQUALITY_CUSTOM
    } //Custom quality print settings.

    /// <summary>
    /// Each named size is followed directly by its Long variant, so the pairs keep adjacent values.
    /// The six custom pages sit between the ARCH and JIS entries, so adding a custom slot shifts
    /// every JIS value.
    /// </summary>
    public enum PAPER_SIZE_REF
    {
        PAPER_SIZE_AUTO_SIZE,                 // Ref Paper Size Auto
        PAPER_SIZE_FULL_WIDTH,                // Ref Paper Size Full Width
        PAPER_SIZE_AUTO_TO_PAPER_WIDTH,       // Ref Paper Size Auto to Paper width
        PAPER_SIZE_A0,                        // Ref Paper Size A0
        PAPER_SIZE_A0L,                       // Ref Paper Size A0 Long
        PAPER_SIZE_A1,                        // Ref Paper Size A1
        PAPER_SIZE_A1L,                       // Ref Paper Size A1 Long
        PAPER_SIZE_A2,                        // Ref Paper Size A2
        PAPER_SIZE_A2L,                       // Ref Paper Size A2 Long
        PAPER_SIZE_A3,                        // Ref Paper Size A3
        PAPER_SIZE_A3L,                       // Ref Paper Size A3 Long
        PAPER_SIZE_A4,                        // Ref Paper Size A4
        PAPER_SIZE_A4L,                       // Ref Paper Size A4 Long
        PAPER_SIZE_B0,                        // Ref Paper Size B0
        PAPER_SIZE_B0L,                       // Ref Paper Size B0 Long
        PAPER_SIZE_ANSI_A,                    // Ref Paper Size ANSI A
        PAPER_SIZE_ANSI_AL,                   // Ref Paper Size ANSI A Long
        PAPER_SIZE_ANSI_B,                    // Ref Paper Size ANSI B
        PAPER_SIZE_ANSI_BL,                   // Ref Paper Size ANSI B Long
        PAPER_SIZE_ANSI_C,                    // Ref Paper Size ANSI C
        PAPER_SIZE_ANSI_CL,                   // Ref Paper Size ANSI C Long
        PAPER_SIZE_ANSI_D,                    // Ref Paper Size ANSI D
        PAPER_SIZE_ANSI_DL,                   // Ref Paper Size ANSI D Long
        PAPER_SIZE_ANSI_E,                    // Ref Paper Size ANSI E
        PAPER_SIZE_ANSI_EL,                   // Ref Paper Size ANSI E Long
        PAPER_SIZE_ANSI_Eplus,                // Ref Paper Size ANSI E+
        PAPER_SIZE_ANSI_EplusL,               // Ref Paper Size ANSI E+ Long
        PAPER_SIZE_ARCH_A,                    // Ref Paper Size ARCH A
        PAPER_SIZE_ARCH_AL,                   // Ref Paper Size ARCH A Long
        PAPER_SIZE_ARCH_B,                    // Ref Paper Size ARCH B
        PAPER_SIZE_ARCH_BL,                   // Ref Paper Size ARCH B Long
        PAPER_SIZE_ARCH_C,                    // Ref Paper Size ARCH C
        PAPER_SIZE_ARCH_CL,                   // Ref Paper Size ARCH C Long
        PAPER_SIZE_ARCH_D,                    // Ref Paper Size ARCH D
        PAPER_SIZE_ARCH_DL,                   // Ref Paper Size ARCH D Long
        PAPER_SIZE_ARCH_E,                    // Ref Paper Size ARCH E
        PAPER_SIZE_ARCH_EL,                   // Ref Paper Size ARCH E Long
        PAPER_SIZE_ARCH_E1,                   // Ref Paper Size ARCH E1
        PAPER_SIZE_ARCH_E1L,                  // Ref Paper Size ARCH E1 Long
        /// <summary>
        /// These two are separate members rather than a size and Long pair. Their order fixes which
        /// value is 30 x 42 and which is 42 x 30.
        /// </summary>
        PAPER_SIZE_ARCH_30X42,                // Ref Paper Size ARCH 30 x 42 in.
        PAPER_SIZE_ARCH_42X30,                // Ref Paper Size ARCH 42 x 30 in.
        PAPER_SIZE_CUSTOM1,                    // Ref Paper Size Custom Page 1
        PAPER_SIZE_CUSTOM2,                    // Ref Paper Size Custom Page 2
        PAPER_SIZE_CUSTOM3,                    // Ref Paper Size Custom Page 3
        PAPER_SIZE_CUSTOM4,                    // Ref Paper Size Custom Page 4
        PAPER_SIZE_CUSTOM5,                    // Ref Paper Size Custom Page 5
        PAPER_SIZE_CUSTOM6,                    // Ref Paper Size Custom Page 6
        PAPER_SIZE_JIS_B0,                    // Ref Paper Size JIS B0
        PAPER_SIZE_JIS_B0L,                   // Ref Paper Size JIS B0 Long
        PAPER_SIZE_JIS_B1,                    // Ref Paper Size JIS B1
        PAPER_SIZE_JIS_B1L,                   // Ref Paper Size JIS B1 Long
        PAPER_SIZE_JIS_B2,                    // Ref Paper Size JIS B2
        PAPER_SIZE_JIS_B2L,                   // Ref Paper Size JIS B2 Long
        PAPER_SIZE_JIS_B3,                    // Ref Paper Size JIS B3
        PAPER_SIZE_JIS_B3L,                   // Ref Paper Size JIS B3 Long
        PAPER_SIZE_JIS_B4,                    // Ref Paper Size JIS B4
        PAPER_SIZE_JIS_B4L,                    // Ref Paper Size JIS B4 Long
        PAPER_SIZE_JIS_B5,                    // Ref Paper Size JIS B5
        PAPER_SIZE_JIS_B5L                    // Ref Paper Size JIS B5 Long
    }
    /// <summary>
    /// An unset field of this type defaults to zero, which is FACTORY_PRESET.
    /// </summary>
    public enum PresetLevel
    {
        FACTORY_PRESET,                        // Factory Preset Level
        GLOBAL_PRESET,                        // Global/Shared Preset Level
        USER_PRESET                            // User Preset Level
    }
    public enum UserType
    {
        LocalUserType,                        // Local ZendaRio User
        ActiveDirectoryUserType                // Active Directory user
    }
    /// <summary>
    /// Zero is Administrator, so an uninitialised or default(UserLevel) value reads as the highest
    /// level. Reordering these members changes which level a stored integer grants.
    /// </summary>
    public enum UserLevel
    {
        Administrator,                        //Administrator user level
        PowerUser,                            //PowerUser user level
        User                                  //Standard User user level
    }
    /// <summary>
    /// Members are listed in an order that is not alphabetical or grouped by function. New preset
    /// types belong at the end so existing values keep their meaning.
    /// </summary>
    public enum PresetType
    {
        COPY_PRESET,                        //Copy preset type
        SCAN_PRESET,                        //Scan preset type
        COPY_AND_ARCHIVE_PRESET,            //Copy and Archive 
        PRINT_PRESET,                        //PrintPreset,
        EDIT_PRESET,                        //Edit Preset
        LONG_SCAN_PRESET,                   //Long Scan Preset
        FADGI_PRESET                        //FADGI Preset
    }
    /// <summary>
    /// This enum has no zero-named default member. Any unset value reads as COLORIMETRIC.
    /// </summary>
    public enum RENDERING_INTENT
    {
        COLORIMETRIC,
        ABSOLUTE
    }
    public enum scanToType
    {
        ScanTo_Disc,                        // Scan to Disc
        ScanTo_USB                          // Scan to USB
    }
    public enum folderShareType
    {
        Windows_share,                      // Windows share type
        FTP_share,                          // FTP share type
        FTP_ssl_share                       // FTP_ssl share type
    }
    /// <summary>
    /// The two long scan settings follow the three general levels. Code that compares these values
    /// numerically would count them as above QUALITY_HIGH.
    /// </summary>
    public enum QUALITY_SETTING
    {
        QUALITY_LOW,                      // Low quality setting
        QUALITY_STANDARD,                 // Standard quality setting
        QUALITY_HIGH,                     // High quality setting
        QUALITY_LONG_SCAN,                // Long scan format scan
        QUALITY_LONG_SCAN_300DPI          // Long scan format scan at 300 dpi
    }

    /// <summary>
    /// Holds a custom paper size in millimetres, as the type name states. As a struct it is copied
    /// on assignment, so changing a copy does not change the original. A default instance has a
    /// width and length of 0. No field here enforces a positive size.
    /// </summary>
    public struct userPaperSizeMM
    {
        /// <summary>
        /// Measured across the paper, in millimetres.
        /// </summary>
        public double width;
        /// <summary>
        /// Measured along the feed direction, in millimetres.
        /// </summary>
        public double length;
    }
}
