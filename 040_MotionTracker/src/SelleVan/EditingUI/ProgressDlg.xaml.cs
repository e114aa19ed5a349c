/*
 * Provides a movable progress window, bound to itself, that is owned by the application's main
 * window or by a given owner. IsCancelEnabled is set before InitializeComponent so the markup
 * reads the chosen value. The exit button shuts down the whole application rather than just
 * closing the dialog.
 */
using System;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using MotionTracker.MTResources;
using SelleVan.Common;

using Point = System.Windows.Point;


namespace SelleVan.EditingUI
{
    /// <summary>
    /// ProgressDlg.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressDlg : Window
    {

        public ProgressDlg(bool bCanCancel)
        {
            IsCancelEnabled = bCanCancel;

            this.InitializeComponent();     // 初始化组件
            

            this.DataContext = this;
            Owner = AppSolution.MainWindow;
        }


        /// <summary>
        /// The video editor's form: no cancel button; the dialog sits over the given owner, or over
        /// the main window when none is given.
        /// </summary>
        public ProgressDlg(Window owner)
            : this(false)
        {
            // A null owner keeps the main window that the chained constructor set.
            if (owner != null)
                Owner = owner;
        }

        public bool IsFinished { get; set; }
        public bool IsCancelEnabled { get; set; }


        /// <summary>
        /// Left-button drags move the window; exceptions while inspecting the event source are
        /// ignored and the drag proceeds.
        /// </summary>
        private void Move_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    if (e.OriginalSource.GetType().FullName.Equals("System.Windows.Documents.Button"))
                    {
                        return;
                    }
                }
                catch { }
                DragMove();
            }
        }

        private void exitButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Application.Current.Shutdown();
        }
    }
}
