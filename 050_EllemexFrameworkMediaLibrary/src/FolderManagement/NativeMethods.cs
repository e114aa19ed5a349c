using System.Runtime.InteropServices;
using System.Text;

namespace Ellemex.Framework.MediaLibrary.FolderManagement
{
    /// <summary>
    /// The network call of the indexed folders: the share behind a mapped drive letter.
    /// </summary>
    internal static class NativeMethods
    {
        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        public static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);
    }
}
