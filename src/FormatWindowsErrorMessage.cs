using System.ComponentModel;

namespace MelmeNex
{
    public static class FormatWindowsErrorMessage
    {
        /// <summary>
        /// The system's text for a Win32 error code.
        /// </summary>
        public static string GetMessageStr(int code)
        {
            return new Win32Exception(code).Message;
        }
    }
}
