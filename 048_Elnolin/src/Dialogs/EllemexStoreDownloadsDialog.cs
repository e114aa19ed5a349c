using System.Windows;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Library.Extensions;
using Elnolin.ViewModels;

namespace Elnolin.Dialogs
{
    /// <summary>
    /// The Ellemex store downloads of the signed-in account, opened after the password was confirmed
    /// (EllemexStoreDownloadsArgument). The store's download list lives on the store server, which no part
    /// reaches: the dialog opens over the store downloads data (EllemexStoreDownloadsViewModel) and lists nothing.
    /// </summary>
    public class EllemexStoreDownloadsDialog : ToolWindow
    {
        public EllemexStoreDownloadsDialog()
        {
            this.DataContext = new EllemexStoreDownloadsViewModel();
            this.SizeToContent = SizeToContent.WidthAndHeight;
        }

        /// <summary>
        /// Shows the store downloads of the account as a dialog over the active window.
        /// </summary>
        public static void ShowEllemexStoreDownloads(string credentialToken)
        {
            var dialog = new EllemexStoreDownloadsDialog();
            dialog.Owner = Application.Current.FindActiveWindow();
            dialog.ShowDialog();
        }
    }
}
