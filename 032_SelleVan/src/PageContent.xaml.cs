/*
 * Manages the content page of a CD/DVD project by hosting a native content control in a WPF user
 * control. A page-switch event arms isLoad, and the next Loaded creates the control. If MainWindow
 * requested it, Loaded then queues the disc-format dialog. The next Unloaded queues teardown
 * instead. Toolbar clicks run AMC media commands, and the DiscFormat button records analytics,
 * asks the native side to change group type and reopens the format dialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SelleVan.Common;
using SelleVan.NVResources;

namespace SelleVan
{
    /// <summary>
    /// 创建CD/DVD光盘的内容管理
    /// </summary>
    public partial class PageContent : UserControl, IToolBarHelper
    {
        /// <summary>
        /// This flag is set on a switch into or out of this page and cleared by the next Loaded or
        /// Unloaded. Either handler only does its work after such a switch.
        /// </summary>
        bool isLoad = false;

        #region IToolBarHelper 成员

        public PageId PageId
        {
            get
            {
                return PageId.ContentPage;
            }
        }
        public PageContent()
        {
            InitializeComponent();

            AppSolution.GetEvent<NotifySwitchPageEvent>().Subscribe(OnSwitchPage);
        }


        /// <summary>
        /// Entering and leaving both set the flag. Loaded uses it to create the control, and
        /// Unloaded uses it to destroy it.
        /// </summary>
        private void OnSwitchPage(NotifySwitchPageEventArgs args)
        {
            //新进入这个页面
            if (args.NewPage == (int)PageId)
            {
                isLoad = true;
                return;
            }

            //退出这个页面
            if (args.OldPage == (int)PageId)
            {
                isLoad = true;
                return;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (isLoad)
            {
                isLoad = false;

                ControlHostElement.WndProcEvent += new WndProcHandler(control_WndProcEvent);

                // The native page needs a parent window handle, so layout is forced until the host
                // element has one.
                while (ControlHostElement.Handle == IntPtr.Zero)
                {
                    UpdateLayout();
                }
                //创建page
                AMCMethods.CommandHandler(AMCCommandId.CreateControl, ControlHostElement.Handle, (IntPtr)(int)PageId);

                // MainWindow's flag is cleared before the dialog is queued, so it is shown once
                // per request. BeginInvoke lets the Loaded handler finish, after the control is
                // created, before the modal dialog opens.
                if(MainWindow.ShouldShowDiscFormatDlg)
                {
                    MainWindow.ShouldShowDiscFormatDlg = false;
                    this.Dispatcher.BeginInvoke( new Action(() => 
                    {
                        ShowDiscFormatDlg();
                    }));
                }
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (isLoad)
            {
                isLoad = false;

                // Teardown is deferred to the dispatcher. The newly built delegate removes the one
                // added in Loaded, because delegates compare by target and method.
                this.Dispatcher.BeginInvoke( new Action(() => 
                {
                    ControlHostElement.WndProcEvent -= new WndProcHandler(control_WndProcEvent);

                    AMCMethods.CommandHandler(AMCCommandId.DestroyControl, (IntPtr)(int)PageId, IntPtr.Zero);

                }));
            }
        }

        unsafe void control_WndProcEvent(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            AMCMethods.MessageHandler(hwnd, msg, wParam, lParam);
        }
        #endregion

        #region IToolBarHelper 成员
        //标题栏上Button
        public void GetButtonDefaultStatus(ToolBarButtonId buttonId, out bool isShow, out bool isEnable)
        {
            // SaveAs is the only button shown and enabled. Save, Undo, Redo and Export are shown
            // but disabled. Everything else, Next and DiscFormat included, is hidden by default.
            switch (buttonId)
            {
                case ToolBarButtonId.SaveAs:
                    isShow = true;
                    isEnable = true;
                    break;

                case ToolBarButtonId.Save:
                case ToolBarButtonId.Undo:
                case ToolBarButtonId.Redo:
                case ToolBarButtonId.Export:
                    isShow = true;
                    isEnable = false;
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
                // Export, Save and SaveAs each send their own AMC command with no extra arguments.
                case ToolBarButtonId.Export:
                    AMCMethods.CommandHandler(AMCCommandId.CreatePageExport, IntPtr.Zero, IntPtr.Zero);
                    break;

                case ToolBarButtonId.Save:
                    AMCMethods.CommandHandler(AMCCommandId.Save, IntPtr.Zero, IntPtr.Zero);
                    break;

                case ToolBarButtonId.SaveAs:
                    AMCMethods.CommandHandler(AMCCommandId.SaveAs, IntPtr.Zero, IntPtr.Zero);
                    break;

                // Undo and Redo use the media-specific undo and redo commands.
                case ToolBarButtonId.Undo:
                    AMCMethods.CommandHandler(AMCCommandId.CreateMediaUndo, IntPtr.Zero, IntPtr.Zero);
                    break;

                case ToolBarButtonId.Redo:
                    AMCMethods.CommandHandler(AMCCommandId.CreateMediaRedo, IntPtr.Zero, IntPtr.Zero);
                    break;

                case ToolBarButtonId.Next:
                    MainWindow.NextPage();
                    break;

                case ToolBarButtonId.DiscFormat:
                    {
                    // Two analytics events are sent before the native call, so they are recorded
                    // even when the format change is refused.
                    GAnalyticsHelper.Instance.TrackEvent("Level 4", "Change disc format in Content screen", "Change disc format", "Content screen");
                    GAnalyticsHelper.Instance.TrackEvent("Level 3", "Change disc format", "General", "Content screen");
                    // If ChangeGroupType returns false, the method returns early and no dialog
                    // opens.
                    if (!AMCMethods.CommandHandler(AMCCommandId.ChangeGroupType, System.IntPtr.Zero, System.IntPtr.Zero))
                        return;

                    ShowDiscFormatDlg();
                }
                break;

                // These buttons and any unlisted ones are ignored on this page.
                case ToolBarButtonId.Back:
                case ToolBarButtonId.Burn:
                case ToolBarButtonId.Write:
                case ToolBarButtonId.Abort:
                case ToolBarButtonId.StartExport:
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds the disc-format dialog from the project's current type and AVCHD mode and shows
        /// it modally. ShowDialog blocks until the user closes it.
        /// </summary>
        private void ShowDiscFormatDlg()
        {
            ProjectType projectType = AMCMethods.ExpressFunc.GetProjectType();
            AVCHDMedium_Mode avchdMode = AMCMethods.ExpressFunc.GetAVCHDMode();

            string strPlayerDVD = Strings.StartPageDVD;
            // For a MiniDVD project the label switches to the miniDVD string. Every other type
            // keeps the DVD string.
            if (projectType == ProjectType.MiniDVDProject)
            {
                strPlayerDVD = Strings.StartPageminiDVD;
            }
            DiscFormatSelectionDlg discFormatDlg =
                new DiscFormatSelectionDlg(DiscFormatDlgType.SwitchDiscFormat, avchdMode, strPlayerDVD);
            // The dialog's selection is preset only for these five project types. For any other
            // type, including MiniDVD, SelectedProjectType is left at the dialog's own value.
            if (projectType == ProjectType.CDExpressProject
                || projectType == ProjectType.DVDExpressProject
                || projectType == ProjectType.DataBluRayProject
                || projectType == ProjectType.BDVideoProject
                || projectType == ProjectType.AVCHDProject)
            {
                discFormatDlg.SelectedProjectType = projectType;
            }
            discFormatDlg.ShowDialog();
        }
        #endregion
    }
}
