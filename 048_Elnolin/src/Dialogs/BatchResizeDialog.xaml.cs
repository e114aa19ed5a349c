/*
 * Edits batch resize settings on a BatchResizeViewModel taken from the composition container. The
 * handlers keep the text boxes valid: failed conversions revert, focus selects all the text, and
 * leaving a box raises values that are too small to a minimum. Choosing Fill forces the
 * width-and-height option. The output settings sub-dialog either saves or reloads settings on the
 * view model.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ellemex.Framework.UXLibrary.Controls;
using Elnolin.Sdk;
using Elnolin.ViewModels;

namespace Elnolin.Dialogs
{
    /// <summary>
    /// Interaction logic for BatchResizeDialog.xaml
    /// </summary>
    public partial class BatchResizeDialog : ToolWindow
    {
        BatchResizeViewModel viewModel = null;
        public BatchResizeDialog()
        {
            // DataContext is set before InitializeComponent so the XAML bindings find the view
            // model when they are created.
            this.viewModel = CompositionHelper.Default.Container.GetExport<BatchResizeViewModel>().Value;
            if(this.viewModel != null)
                this.DataContext = this.viewModel;
            InitializeComponent();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            // TextChanged can fire while the XAML loads initial values, before initialization
            // finishes, and those events are ignored.
            if (!this.IsInitialized || tb == null)
                return;
            var be = tb.GetBindingExpression(TextBox.TextProperty);
            // If the binding cannot convert a value, such as "10a" for width, the last valid
            // source value is put back and selected, so the next keystroke overwrites it.
            if (be != null && be.Status == BindingStatus.UpdateSourceError)
            {
                be.UpdateTarget();
                tb.Select(0, tb.Text.Length);
            }
        }

        private void resizemodesCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged can fire during loading, before the options combo box field is
            // assigned.
            if (this.resizeOptionCombox == null) return;

            // The mode is read from the view's current item, not from the event args.
            var currModel = (ResizeModes)this.viewModel.ResizeModesView.CurrentItem;
            if (currModel == ResizeModes.Fill)
            {
                this.viewModel.ResizeOptionsView.MoveCurrentTo(ResizeOptions.WidthAndHeight);
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb != null) 
                tb.Select(0, tb.Text.Length);
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OutputSettingDialog();
            dialog.Owner = Application.Current.MainWindow;
            // Only an explicit OK saves the settings; cancel or a null result reloads them.
            var ret = dialog.ShowDialog();
            if (ret.HasValue && ret.Value == true)
            {
                this.viewModel.SaveOutputSettings();
            }
            else
            {
                this.viewModel.LoadOutputSettings();
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            // Values are raised to a minimum when focus leaves the box: width "42" becomes "100"
            // and scale "5" becomes "10". Text that does not parse as an integer is left
            // unchanged.
            if (tb == this.widthTextBox)
            {
                int width = 0;
                if (int.TryParse(this.viewModel.Width, out width))
                {
                    if (width < 100)
                    {
                        this.viewModel.Width = "100";
                    }
                }
            }
            else if (tb == this.heightTextBox)
            {
                int height = 0;
                if (int.TryParse(this.viewModel.Height, out height))
                {
                    if (height < 100)
                    {
                        this.viewModel.Height = "100";
                    }
                }
            }
            else if (tb == this.scaleTextBox)
            {
                int scale = 0;
                if (int.TryParse(this.viewModel.ScaleToPercent, out scale))
                {
                    if (scale < 10)
                    {
                        this.viewModel.ScaleToPercent = "10";
                    }
                }
            }
        }

    }

}
