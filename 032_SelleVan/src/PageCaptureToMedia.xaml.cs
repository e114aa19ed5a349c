/*
 * Embeds a native control for the capture-to-media page inside a WPF user control. OnSwitchPage
 * arms a one-shot flag. The next Loaded then hooks host messages, waits for a window handle and
 * creates the control, while the next Unloaded queues unhooking and DestroyControl on the
 * dispatcher. Toolbar defaults and clicks are answered through IToolBarHelper.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// Interaction logic for PageCaptureToMedia.xaml
    /// </summary>
    public partial class PageCaptureToMedia : UserControl, IToolBarHelper
    {
        /// <summary>
        /// The Loaded and Unloaded handlers only run when a page switch has set this flag, and each
        /// one resets it.
        /// </summary>
        bool isLoad = false;

        #region IToolBarHelper 成员

        public PageId PageId
        {
            get
            {
                return PageId.CaptureToMediaPage;
            }
        }

        public PageCaptureToMedia()
        {
            InitializeComponent();

            AppSolution.GetEvent<NotifySwitchPageEvent>().Subscribe(OnSwitchPage);
        }

        /// <summary>
        /// Entering and leaving both set the flag, because either creation or teardown must follow.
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

                // Subscribing first means the handler is attached before the native control
                // exists.
                ControlHostElement.WndProcEvent += new WndProcHandler(control_WndProcEvent);

                // A zero handle means the host window is not built yet, so layout is forced
                // repeatedly until it is.
                while (ControlHostElement.Handle == IntPtr.Zero)
                {
                    UpdateLayout();
                }

                AMCMethods.CommandHandler(AMCCommandId.CreateControl, ControlHostElement.Handle, (IntPtr)(int)PageId);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (isLoad)
            {
                isLoad = false;

                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ControlHostElement.WndProcEvent -= new WndProcHandler(control_WndProcEvent);

                    // Teardown identifies the control by page id alone, passed in the first
                    // argument, while creation passed it in the second.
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
            // SaveAs and Back are shown and enabled, and Save is shown but disabled. Next is
            // hidden by default.
            switch (buttonId)
            {
                case ToolBarButtonId.SaveAs:
                case ToolBarButtonId.Back:
                    isShow = true;
                    isEnable = true;
                    break;

                case ToolBarButtonId.Save:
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
            // Save and SaveAs are sent to the native control, and Next and Back navigate pages.
            // Other buttons are ignored.
            switch (buttonId) 
            { 
                case ToolBarButtonId.Save:
                    AMCMethods.CommandHandler(AMCCommandId.Save, IntPtr.Zero, IntPtr.Zero);
                    break;

                case ToolBarButtonId.SaveAs:
                    AMCMethods.CommandHandler(AMCCommandId.SaveAs, IntPtr.Zero, IntPtr.Zero);
                    break;

                case ToolBarButtonId.Next:
                    MainWindow.NextPage();
                    break;

                case ToolBarButtonId.Back:
                    MainWindow.PreviousPage();
                    break;

                default:
                    break;
            }
        }
        #endregion
    }
}
