using System;
using System.Windows;
using System.Windows.Controls;
using SelleVan.Common;

namespace SelleVan
{
    /// <summary>
    /// Chapters of a recorded (PVR) disc: a page of the native express UI, created in this page's host window while the page
    /// is shown (as PageContent does).
    /// </summary>
    public partial class PagePVRChapters : UserControl, IToolBarHelper
    {
        bool isLoad = false;

        public PageId PageId
        {
            get
            {
                return PageId.PVRChaptersPage;
            }
        }

        public PagePVRChapters()
        {
            InitializeComponent();

            AppSolution.GetEvent<NotifySwitchPageEvent>().Subscribe(OnSwitchPage);
        }

        private void OnSwitchPage(NotifySwitchPageEventArgs args)
        {
            if (args.NewPage == (int)PageId || args.OldPage == (int)PageId)
            {
                isLoad = true;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (isLoad)
            {
                isLoad = false;

                ControlHostElement.WndProcEvent += new WndProcHandler(control_WndProcEvent);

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

                    AMCMethods.CommandHandler(AMCCommandId.DestroyControl, (IntPtr)(int)PageId, IntPtr.Zero);
                }));
            }
        }

        void control_WndProcEvent(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
        {
            AMCMethods.MessageHandler(hwnd, msg, wParam, lParam);
        }

        public void GetButtonDefaultStatus(ToolBarButtonId buttonId, out bool isShow, out bool isEnable)
        {
            ExpressPageToolBar.GetButtonDefaultStatus(buttonId, out isShow, out isEnable);
        }

        public void DoButtonClick(ToolBarButtonId buttonId)
        {
            ExpressPageToolBar.DoButtonClick(buttonId);
        }
    }
}
