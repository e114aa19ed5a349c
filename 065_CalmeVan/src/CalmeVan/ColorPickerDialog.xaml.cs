/*
 * Implements the code-behind of a dialog owned by the main window. Dragging with the left button
 * moves the window, and the close button ends the dialog with a false result. A preview mouse hook
 * moves keyboard focus off a focused TextBox when the user clicks outside it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace CalmeVan
{
    /// <summary>
    /// ColorPickerDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ColorPickerDialog : Window
    {
        #region Constructor
        public ColorPickerDialog()
        {
            InitializeComponent();
            // Owning the main window keeps this dialog above it and minimizes it along with it.
            this.Owner = Application.Current.MainWindow;
        }
        #endregion

        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    // A press whose original source has this exact type name is not turned into a
                    // window drag. Any failure reading the type is swallowed and the drag goes
                    // ahead.
                    if (e.OriginalSource.GetType().FullName.Equals("System.Windows.Documents.Button"))
                        return;
                }
                catch (Exception) { }
                this.DragMove();
            }
        }

        #region Close
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // A false DialogResult tells the caller of ShowDialog that the dialog was dismissed
            // without confirming.
            this.DialogResult = false;
            this.Close();
        }
        #endregion

        private void top_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        //解决一个bug，关掉对话框之后，可输入文字的textbox控件的值不能更新至binding的值
        //方法是在第一次点击时改变keyboard的focus
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            var textBox = Keyboard.FocusedElement as TextBox;
            if (textBox != null)
            {
                var mousePos = e.GetPosition(textBox);
                // Only a click outside the focused TextBox's bounds moves focus. A click inside
                // leaves editing undisturbed.
                if (!(mousePos.X >= 0 && mousePos.X <= textBox.ActualWidth && mousePos.Y >= 0 && mousePos.Y <= textBox.ActualHeight))
                {
                    FocusManager.SetFocusedElement(e.Source as DependencyObject, e.OriginalSource as IInputElement);
                    Keyboard.Focus(e.Source as IInputElement);
                }
            }
        }
    }
}
