/*
 * Wraps a native capture control in a WPF user control for the capture-to-HD page. A page-switch
 * event arms isLoad, and the following Loaded or Unloaded event consumes it. Loaded hooks window
 * messages, calls the guide helper, then creates the control. Unloaded defers unhooking and
 * destruction to the dispatcher. The IToolBarHelper methods set the default toolbar state and turn
 * clicks into AMC commands or page navigation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// Interaction logic for PageCaptureToHD.xaml
    /// </summary>
    public partial class PageCaptureToHD : UserControl, IToolBarHelper
    {
        /// <summary>
        /// Only a page switch into or out of this page sets this flag. Without that, Loaded and
        /// Unloaded do nothing, and each switch is acted on once.
        /// </summary>
        bool isLoad = false;

        #region IToolBarHelper 成员

        public PageId PageId
        {
            get
            {
                return PageId.CaptureToHDPage;
            }
        }

        public PageCaptureToHD()
        {
            InitializeComponent();

            AppSolution.GetEvent<NotifySwitchPageEvent>().Subscribe(OnSwitchPage);
        }

        /// <summary>
        /// Both directions set the same flag. What then happens depends on whether Loaded or
        /// Unloaded fires next.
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

                // The native control is parented to the host's window handle, so this loop keeps
                // updating layout until the host has one.
                while (ControlHostElement.Handle == IntPtr.Zero)
                {
                    UpdateLayout();
                }

                int stepNumber = 0;
                string stepId = "";
                // The guide helper is called with fixed literal arguments, including zeros and
                // empty strings, before the native control is created.
                EllemexGuideHelper.Instance.Select(6, 3, stepNumber, stepNumber, 1, stepNumber, stepId, stepId);

                // Creation comes last, after the message hook and guide call, with the page id
                // carried in the second IntPtr argument.
                AMCMethods.CommandHandler(AMCCommandId.CreateControl, ControlHostElement.Handle, (IntPtr)(int)PageId);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (isLoad)
            {
                isLoad = false;

                // Work is posted to the dispatcher instead of done inside Unloaded. Removing a
                // freshly made delegate still removes the one added in Loaded, because delegates
                // compare by target and method.
                this.Dispatcher.BeginInvoke(new Action(() =>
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
            // Back and SaveAs are shown and enabled, while Save is shown but disabled. Next falls
            // to the default and is hidden, even though DoButtonClick still handles it.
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
            // Save and SaveAs go to the native control. Next and Back move through MainWindow's
            // page sequence, and any other button is ignored.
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
