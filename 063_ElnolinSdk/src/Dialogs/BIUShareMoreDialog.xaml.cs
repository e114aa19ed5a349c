using Ellemex.Framework.UXLibrary.Controls;

namespace Elnolin.Sdk.Dialogs
{
    /// <summary>
    /// Shows a sent share again (the share list's "more" action): who shared it and its online link, in a
    /// read-only box the link can be copied from. Closed by the window's close box.
    /// </summary>
    public partial class BIUShareMoreDialog : ToolWindow
    {
        public BIUShareMoreDialog(string shareLink, string shareFrom)
        {
            ShareLink = shareLink;
            ShareFrom = shareFrom;
            InitializeComponent();
        }

        public string ShareLink { get; private set; }

        public string ShareFrom { get; private set; }
    }
}
