/*
 * Hosts a native control keyed by this page's id inside a WPF user control, and relays toolbar
 * actions to it. A page-switch event arms the isLoad flag, and the next Loaded or Unloaded event
 * consumes it to create or destroy the native control through AMCMethods.CommandHandler. While the
 * control exists, host window messages go to AMCMethods.MessageHandler.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// Interaction logic for PageAVChapters.xaml
    /// </summary>
    public partial class PageAVChapters : UserControl, IToolBarHelper
    {
        /// <summary>
        /// OnSwitchPage sets this flag, and the first Loaded or Unloaded handler that sees it
        /// clears it. Those handlers therefore act once per page switch and ignore load events that
        /// come without one.
        /// </summary>
        bool isLoad = false;

        #region IToolBarHelper

        public PageId PageId
        {
            get
            {
                return PageId.AVChaptersPage;
            }
        }

        public PageAVChapters()
        {
            InitializeComponent();

            AppSolution.GetEvent<NotifySwitchPageEvent>().Subscribe(OnSwitchPage);
        }

        /// <summary>
        /// Entering and leaving this page both arm the flag. Entering is followed by Loaded
        /// creating the control, and leaving by Unloaded destroying it. Switches between two other
        /// pages change nothing.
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

                // The message hook is attached before CreateControl runs.
                ControlHostElement.WndProcEvent += new WndProcHandler(control_WndProcEvent);

                // CreateControl is given the host's window handle, so this loop forces layout
                // passes until the host has a non-zero handle.
                while (ControlHostElement.Handle == IntPtr.Zero)
                {
                    UpdateLayout();
                }

                // The page id is passed as an IntPtr in the second argument; DestroyControl later
                // passes the same id as its first argument.
                AMCMethods.CommandHandler(AMCCommandId.CreateControl, ControlHostElement.Handle, (IntPtr)(int)PageId);
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (isLoad)
            {
                isLoad = false;

                // Unhooking and destroying are queued on the dispatcher, so they run after this
                // Unloaded handler returns. The new delegate has the same target and method as the
                // one added in Loaded, so delegate equality removes that one.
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

        #region IToolBarHelper
        //标题栏上Button
        public void GetButtonDefaultStatus(ToolBarButtonId buttonId, out bool isShow, out bool isEnable)
        {
            // SaveAs and Next start shown and enabled, while Save, Undo and Redo start shown but
            // disabled. Every other button, Back included, is hidden.
            switch (buttonId)
            {
                case ToolBarButtonId.SaveAs:
                    isShow = true;
                    isEnable = true;
                    break;

                case ToolBarButtonId.Save:
                case ToolBarButtonId.Undo:
                case ToolBarButtonId.Redo:
                    isShow = true;
                    isEnable = false;
                    break;

                case ToolBarButtonId.Next:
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
            // Undo and Redo map to the chapter-specific AMC undo and redo commands. Back and
            // unlisted buttons do nothing.
            switch (buttonId)
            {
                case ToolBarButtonId.Save:
                    AMCMethods.CommandHandler(AMCCommandId.Save, IntPtr.Zero, IntPtr.Zero);
                    break;

                case ToolBarButtonId.SaveAs:
                    AMCMethods.CommandHandler(AMCCommandId.SaveAs, IntPtr.Zero, IntPtr.Zero);
                    break;
   
                case ToolBarButtonId.Undo:
                    AMCMethods.CommandHandler(AMCCommandId.CreateChaptersUndo, IntPtr.Zero, IntPtr.Zero);
                    break;

                case ToolBarButtonId.Redo:
                    AMCMethods.CommandHandler(AMCCommandId.CreateChaptersRedo, IntPtr.Zero, IntPtr.Zero);
                    break;
                
                case ToolBarButtonId.Next:
                    MainWindow.NextPage();
                    break;
                
                case ToolBarButtonId.Back:
                default:
                    break;
            }
        }
        #endregion
    }
}
