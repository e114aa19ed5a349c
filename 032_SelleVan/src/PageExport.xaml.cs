/*
 * Hosts the export page. Like the editing page, it arms a flag on the page-switch event so its
 * Loaded and Unloaded handlers run once per switch into or out of this page; those handlers tell
 * PageExportViewModel and AMCMethods that the page became active or inactive. Toolbar actions and
 * the browse and configure buttons are passed to AMCMethods commands. Starting an export first
 * checks the selected timelines and lets the view model prepare and commit subtitle export.
 */
using System;
using System.Windows;
using SelleVan.Editing;
using SelleVan.Common;
using SelleVan.Movie.Interface;
using SelleVan.EditingUI;
using SelleVan.NVResources;
using System.Windows.Controls;

namespace SelleVan
{
    /// <summary>
    /// PageExport.xaml 的交互逻辑
    /// </summary>
    public partial class PageExport : UserControl, IToolBarHelper
    {
        /// <summary>
        /// Set whenever this page is the old or new page of a switch, and cleared by the next
        /// Loaded or Unloaded handler.
        /// </summary>
        private Boolean isLoad;

        public PageId PageId
        {
            get
            {
                return PageId.ExportPage;
            }
        }

        public PageExport()
        {
            this.InitializeComponent();

            AppSolution.GetEvent<NotifySwitchPageEvent>().Subscribe(this.OnSwitchPage);

            this.DataContext = new PageExportViewModel();
        }

        private void OnSwitchPage(NotifySwitchPageEventArgs args)
        {
            if (args.NewPage != (Int32)this.PageId && args.OldPage != (Int32) this.PageId)
            {
                return;
            }

            this.isLoad = true;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.isLoad)
            {
                this.isLoad = false;

                PageExportViewModel vm = this.DataContext as PageExportViewModel;
                // Resets the export type to the first entry before the view model's OnLoaded runs.
                // This may raise SelectionChanged and so call ExportTypeChanged.
                ExportTypeListBox.SelectedIndex = 0;
                vm.OnLoaded();

                // The page id goes in lParam here, but in wParam for ApplyOtherPage on unload.
                AMCMethods.CommandHandler(AMCCommandId.ApplyPage, IntPtr.Zero, (IntPtr)((int)this.PageId));
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.isLoad)
            {
                this.isLoad = false;

                (this.DataContext as PageExportViewModel).OnUnloaded();

                // ApplyOtherPage is queued on the dispatcher, so it runs after this handler and
                // the view model's OnUnloaded.
                Dispatcher.BeginInvoke(new Action(
                    delegate ()
                    {
                        AMCMethods.CommandHandler(AMCCommandId.ApplyOtherPage, (IntPtr)((int)this.PageId), IntPtr.Zero);
                    }));
            }
        }

        /// <summary>
        /// Forwards each hosted-window message unchanged to AMCMethods.
        /// </summary>
        private void control_WndProcEvent(IntPtr hwnd, Int32 msg, IntPtr wParam, IntPtr lParam)
        {
            AMCMethods.MessageHandler(hwnd, msg, wParam, lParam);
        }

        /// <summary>
        /// Save is shown disabled; Save As, Back and Start Export are shown enabled. Everything
        /// else is hidden, including Abort, which DoButtonClick still handles.
        /// </summary>
        public void GetButtonDefaultStatus(ToolBarButtonId buttonId, out Boolean isShow, out Boolean isEnable)
        {
            switch (buttonId)
            {
                case ToolBarButtonId.Save:
                    isShow = true;
                    isEnable = false;
                    break;

                case ToolBarButtonId.SaveAs:
                    isShow = true;
                    isEnable = true;
                    break;

                case ToolBarButtonId.Back:
                case ToolBarButtonId.StartExport:
                    isShow = true;
                    isEnable = true;
                    break;

                default:
                    isShow = false;
                    isEnable = false;
                    break;
            }
        }

        public void DoButtonClick(ToolBarButtonId buttonId)
        {
            switch (buttonId)
            {
                case ToolBarButtonId.Save:
                    AMCMethods.CommandHandler(AMCCommandId.FileSave, IntPtr.Zero, IntPtr.Zero);
                    break;

                case ToolBarButtonId.SaveAs:
                    AMCMethods.CommandHandler(AMCCommandId.FileRename, IntPtr.Zero, IntPtr.Zero);
                    break;

                case ToolBarButtonId.Back:
                    MainWindow.PreviousPage();
                    break;
                case ToolBarButtonId.Abort:
                    AMCMethods.CommandHandler(AMCCommandId.ExecuteCancel, IntPtr.Zero, IntPtr.Zero);
                    break;
                case ToolBarButtonId.StartExport:
                    {
                        TitleLoadInfo info = AMCMethods.ExpressFunc.GetTitleInfo();
                        // A non-empty SelectedTimelines list limits the export to those timelines;
                        // the user is asked first, and a negative answer does not start the export.
                        bool onlySelectedTimelines = (info.SelectedTimelines != null && info.SelectedTimelines.Count > 0);

                        if (onlySelectedTimelines && !ContinueQueryHelper.GetQueryResult(QueryType.Query3Wof))
                        {
                            break;
                        }

                        // With no PageExportViewModel as DataContext, the subtitle steps are
                        // skipped and the export still starts. If either step returns false, the
                        // export is not started.
                        PageExportViewModel vm = this.DataContext as PageExportViewModel;

                        if (vm != null && !vm.PrepareSubtitleExport(info, onlySelectedTimelines))
                        {
                            break;
                        }

                        if (vm != null && !vm.CommitPreparedSubtitleExport())
                        {
                            break;
                        }

                        AMCCommandId amcCommandId = AMCCommandId.StartExport;
                        AMCMethods.CommandHandler(amcCommandId, IntPtr.Zero, IntPtr.Zero);
                    }
                    break;
                // These buttons have no action on this page.
                case ToolBarButtonId.Next:
                case ToolBarButtonId.Burn:
                case ToolBarButtonId.Write:
                case ToolBarButtonId.Export:
                    break;
            }
        }

        private void browseBtn_Click(object sender, RoutedEventArgs e)
        {
            AMCMethods.CommandHandler(AMCCommandId.OutputBrowse, IntPtr.Zero, IntPtr.Zero);
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as System.Windows.Controls.TextBox;

            // Deferred to Background priority so the scroll runs after the new text is laid out,
            // keeping the end of the text visible.
            tb.Dispatcher.BeginInvoke(new Action(() =>
            {
                tb.ScrollToHorizontalOffset(Double.MaxValue);
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void ExportTypeListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var pvm = this.DataContext as PageExportViewModel;

            pvm.ExportTypeChanged();
        }

        private void configureBtn_Click(object sender, RoutedEventArgs e)
        {

            // Queued on the dispatcher, so the configure command runs after the click handler
            // returns.
            this.Dispatcher.BeginInvoke(new Action(
                    delegate ()
                    {
                        AMCMethods.CommandHandler(AMCCommandId.ConfigureExport, IntPtr.Zero, IntPtr.Zero);
                    }));
        }


    }
}
