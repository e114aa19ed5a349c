// Stand-in for Microsoft.WindowsAPICodePack.Dialogs.CommonFileDialogFilter of the Windows API Code Pack.
namespace Microsoft.WindowsAPICodePack.Dialogs
{
    /// <summary>A named filter; the extension list is separated by ';' (e.g. "*.zip;*.gz").</summary>
    public class CommonFileDialogFilter
    {
        public CommonFileDialogFilter(string displayName, string extensionList)
        {
            DisplayName = displayName;
            ExtensionList = extensionList;
        }

        public string DisplayName { get; }

        public string ExtensionList { get; }
    }
}
