/*
 * Runs a small dialog window that is owned by the main window and can be moved by dragging it with
 * the left button. Closing it reports a false dialog result. A preview mouse handler takes
 * keyboard focus away from a focused TextBox when the user clicks elsewhere in the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DorleRex.Dialog
{
    /// <summary>
    /// ColorPickerDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ColorPickerDialog : Window
    {
        public ColorPickerDialog()
        {
            InitializeComponent();
            // Owning the dialog by the main window keeps it above that window and lets it minimise
            // along with it.
            this.Owner = App.Current.MainWindow;
        }

        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    // A press whose original source has this full type name does not start a drag.
                    // Any exception from the check is swallowed, so the window is still dragged.
                    if (e.OriginalSource.GetType().FullName.Equals("System.Windows.Documents.Button"))
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                }
                // DragMove is only reached while the left button is pressed, which is the state
                // DragMove requires.
                DragMove();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult makes ShowDialog return false, and it also closes the dialog.
            base.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// 兼容 TextBox 方式
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // The TextBox can only be blurred this way if it already holds keyboard focus. A click
            // inside its bounds leaves its focus unchanged.
            var tb = Keyboard.FocusedElement as TextBox;
            if (tb != null)
            {
                var pointToTb = e.GetPosition(tb);
                if (pointToTb.X >= 0 && pointToTb.X <= tb.ActualWidth &&
                    pointToTb.Y >= 0 && pointToTb.Y <= tb.ActualHeight)
                {
                    // 点击在 TextBox
                    return;
                }

                // Focus moves to the element that raised the click, so the TextBox loses focus and
                // commits any binding that updates on lost focus.
                System.Windows.Input.FocusManager.SetFocusedElement(
                    element: e.Source as DependencyObject,
                    value: e.OriginalSource as IInputElement);
                Keyboard.Focus(e.Source as IInputElement);
            }
        }

        private void top_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
