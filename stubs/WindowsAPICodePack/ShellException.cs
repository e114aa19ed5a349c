// Stand-in for Microsoft.WindowsAPICodePack.Shell.ShellException of the Windows API Code Pack: the error its
// shell dialogs throw when the shell fails.
using System;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellException : Exception
    {
        public ShellException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
