using System.Windows.Media;
using Ellemex.Framework.UXLibrary.Controls;

namespace Elnolin.Sdk.Dialogs
{
    /// <summary>
    /// Reports the files a cloud download or upload could not transfer: an icon, the summary
    /// ("n files failed") and the list of the failed files. Closed by the window's close box.
    /// </summary>
    public partial class BackItUpDownloadFailure : ToolWindow
    {
        public BackItUpDownloadFailure(string message, string details, ImageSource icon)
        {
            Message = message;
            Details = details;
            Icon = icon;
            InitializeComponent();
        }

        public string Message { get; private set; }

        public string Details { get; private set; }
    }
}
