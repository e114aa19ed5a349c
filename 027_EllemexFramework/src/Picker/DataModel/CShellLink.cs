using System.Runtime.InteropServices;

namespace Ellemex.Framework.Picker.DataModel
{
    /// <summary>
    /// The shell's link object (CLSID_ShellLink); cast to IShellLinkW and IPersistFile.
    /// </summary>
    [ComImport]
    [Guid("00021401-0000-0000-C000-000000000046")]
    [ClassInterface(ClassInterfaceType.None)]
    internal class CShellLink
    {
    }
}
