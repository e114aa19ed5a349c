/*
 * Code-behind for the appearance tab: it binds to the main window's appearance view model, records
 * an undo history entry when the cursor size slider is released, and snaps the slider to 100 when
 * the user drags or hovers near that value.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorleRex.Timeline.View
{
    /// <summary>
    /// appearance tab
    /// </summary>
    public partial class AppearanceControl : UserControl
    {
        /// <summary>
        /// True only while the snap handler writes the slider value, so the ValueChanged that this
        /// write raises returns at once.
        /// </summary>
        private bool isSnapUpdating = false;

        public AppearanceControl()
        {
            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            // Set before InitializeComponent so the bindings the XAML creates resolve against the
            // view model from the start.
            DataContext = mainWindow.AppearanceViewModel;
           
            InitializeComponent();
        }


        private void listborder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Set keyboard focus
            listborder.Focus();
        }

        private void cursorSizeSlider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {


            var viewmodel = (sender as FrameworkElement).DataContext as Timeline.ViewModels.AppearanceViewModel;

            // An entry keyed "CursorSize" holding the two values is added only when they differ,
            // so a release that leaves the size unchanged adds nothing.
            if (viewmodel.OlderCursor != viewmodel.CursorSize)
            {
                viewmodel.AddHistory("CursorSize", viewmodel.OlderCursor, viewmodel.CursorSize);
            }
        }

        private void CursorSizeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // 防止递归调用
            if (isSnapUpdating)
                return;

            // 只有当鼠标悬浮或拖动时才触发吸附逻辑
            // IsMouseCaptureWithin 在拖动滑块时为 true
            // IsMouseOver 在鼠标悬浮控件时为 true
            if (!cursorSizeSlider.IsMouseCaptureWithin && !cursorSizeSlider.IsMouseOver)
                return;

            double snapPoint = 100.0;  // 目标吸附点
            // Values from 97 to 103 inclusive snap: 98.5 is 1.5 away and becomes 100, while 104 is
            // 4 away and is left as is.
            double snapRange = 3.0; // 吸附判定半径

            // 如果当前值接近吸附点
            if (Math.Abs(e.NewValue - snapPoint) <= snapRange)
            {
                // The flag is raised around the write because assigning Value raises ValueChanged
                // again and would re-enter this handler.
                isSnapUpdating = true;
                cursorSizeSlider.Value = snapPoint;
                isSnapUpdating = false;
            }
        }

    }
}
