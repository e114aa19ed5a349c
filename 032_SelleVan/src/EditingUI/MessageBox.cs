using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using Ellemex.Framework.UXLibrary.Controls;
using SelleVan.Common;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// The editor's message box: content (text or any element) in a MessageBoxDlg over the main
    /// window. Closing the window without a button answers Cancel (No for Yes/No).
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(object content, string caption, MessageBoxButtons buttons, MessageBoxImage image)
        {
            PredefinedButtonId[] ids;
            PredefinedButtonId defaultId;
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    ids = UseButtons.OkCancel;
                    defaultId = PredefinedButtonId.Ok;
                    break;
                case MessageBoxButtons.YesNo:
                    ids = UseButtons.YesNo;
                    defaultId = PredefinedButtonId.Yes;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    ids = UseButtons.YesNoCancel;
                    defaultId = PredefinedButtonId.Yes;
                    break;
                default:
                    ids = UseButtons.Ok;
                    defaultId = PredefinedButtonId.Ok;
                    break;
            }

            var dlg = new MessageBoxDlg(ids, defaultId);
            if (caption != null)
                dlg.Title = caption;
            var element = content as UIElement ?? new TextBlock { Text = content == null ? string.Empty : content.ToString(), TextWrapping = TextWrapping.Wrap };
            dlg.ContentContainer.Children.Add(element);
            dlg.MessageIcon = GetIcon(image);
            if (AppSolution.MainWindow != null && AppSolution.MainWindow.IsLoaded)
                dlg.Owner = AppSolution.MainWindow;
            dlg.ShowDialog();

            switch (dlg.Result)
            {
                case PredefinedButtonId.Ok:
                    return MessageBoxResult.OK;
                case PredefinedButtonId.Yes:
                    return MessageBoxResult.Yes;
                case PredefinedButtonId.No:
                    return MessageBoxResult.No;
                default:
                    return buttons == MessageBoxButtons.YesNo ? MessageBoxResult.No : MessageBoxResult.Cancel;
            }
        }

        private static System.Windows.Media.ImageSource GetIcon(MessageBoxImage image)
        {
            System.Drawing.Icon icon;
            switch (image)
            {
                case MessageBoxImage.Error:
                    icon = System.Drawing.SystemIcons.Error;
                    break;
                case MessageBoxImage.Warning:
                    icon = System.Drawing.SystemIcons.Warning;
                    break;
                case MessageBoxImage.Information:
                    icon = System.Drawing.SystemIcons.Information;
                    break;
                case MessageBoxImage.Question:
                    icon = System.Drawing.SystemIcons.Question;
                    break;
                default:
                    return null;
            }
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }
    }
}
