using System.ComponentModel;
using Utilities.WindowsAPI;

namespace Utilities.Mapping
{
    /// <summary>
    /// The text that tells the user what a Win32 error means.
    /// </summary>
    public static class WinErrorMapping
    {
        /// <summary>The system's message for the error; null for success.</summary>
        public static string GetErrorMessage(WinError error)
        {
            if (error == WinError.ERROR_SUCCESS)
                return null;
            return new Win32Exception((int)error).Message;
        }
    }
}
