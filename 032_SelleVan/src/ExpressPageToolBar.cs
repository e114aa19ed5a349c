using System;
using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// The toolbar of the pages that the native express UI draws in their host window (menu authoring, preview,
    /// PVR chapters, record set-up, record). The host shows and enables their buttons by its toolbar messages
    /// (PageToolBar.HandleMessage), so none is shown at first. A click does what the other pages do with that
    /// button; the disc format button asks (DiscFormatToContentDlg) to go back to the content page, which then
    /// opens the disc format selection.
    /// </summary>
    static class ExpressPageToolBar
    {
        public static void GetButtonDefaultStatus(ToolBarButtonId buttonId, out bool isShow, out bool isEnable)
        {
            isShow = false;
            isEnable = false;
        }

        public static void DoButtonClick(ToolBarButtonId buttonId)
        {
            switch (buttonId)
            {
                case ToolBarButtonId.Save:
                    AMCMethods.CommandHandler(AMCCommandId.Save, IntPtr.Zero, IntPtr.Zero);
                    break;

                case ToolBarButtonId.SaveAs:
                    AMCMethods.CommandHandler(AMCCommandId.SaveAs, IntPtr.Zero, IntPtr.Zero);
                    break;

                case ToolBarButtonId.Back:
                    MainWindow.PreviousPage();
                    break;

                case ToolBarButtonId.Next:
                    MainWindow.NextPage();
                    break;

                case ToolBarButtonId.DiscFormat:
                    new DiscFormatToContentDlg().ShowDialog();
                    break;

                default:
                    break;
            }
        }
    }
}
