/*
 * Settings window for batch-resize output, bound to the BatchResizeViewModel from the composition
 * container. Text boxes select their contents on focus and revert to the source value when writing
 * back fails. The quality slider refreshes QualityText and the quality mode, and Browse accepts
 * only a folder with read/write access. The last accepted folder is kept in a static field shared
 * by every instance of the dialog.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ellemex.Framework.UXLibrary.Controls;
using Ellemex.Library;
using Elnolin.Sdk;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.Resources;
using Elnolin.ViewModels;

namespace Elnolin.Dialogs
{
    /// <summary>
    /// Interaction logic for OutputSettingDialog.xaml
    /// </summary>
    public partial class OutputSettingDialog : ToolWindow
    {
        BatchResizeViewModel viewModel;

        public OutputSettingDialog()
        {
            // The DataContext is set before InitializeComponent, so the XAML elements are created
            // with the view model already in place.
            viewModel = CompositionHelper.Default.Container.GetExport<BatchResizeViewModel>().Value;
            if(viewModel != null)
            {
                DataContext = viewModel;
            }
            InitializeComponent();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var txt = sender as TextBox;
            // Text changes raised before the window finishes initializing are ignored.
            if (!IsInitialized || txt == null)
                return;

            // Get the text box's binding expression. See if there's validation erorr
            var expression = txt.GetBindingExpression(TextBox.TextProperty);
            if (expression != null && expression.Status == BindingStatus.UpdateSourceError)
            {
                // After a failed source update, UpdateTarget puts the last valid source value back
                // into the box. The text is then selected so the next keystroke replaces it.
                expression.UpdateTarget();
                txt.Select(0, txt.Text.Length);
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var txt = sender as TextBox;

            if (txt != null)
                txt.Select(0, txt.Text.Length);
        }

        private void outputModeCombox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void AutoToolTipSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Invariant formatting keeps the decimal separator independent of the user's locale: a
            // quality of 75.5 always becomes "75.5".
            viewModel.QualityText = viewModel.Quality.ToString(CultureInfo.InvariantCulture);
            viewModel.SetQualityMode();
        }

        // Cached last file or folder location so that subsequent 
        // dialogs will start at the last location used
        static string lastPath = string.Empty;

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            Close();
        }

        private void browseButton_Click(object sender, RoutedEventArgs e)
        {
            var pPath = OptionDialog.BrowseForSelectFolder(lastPath , Ellemex.Framework.Toolkit.TreeProvider.NodeAttributes.None);
            if (string.IsNullOrWhiteSpace(pPath))
                return;
            // A folder without read/write access is rejected with a message, and lastPath and
            // SaveLocation stay unchanged.
            if (!Ellemex.MediaLibrary.FileOperations.CheckFolderReadWriteAccess(pPath))
            {
                UXMessageBox.Show(Strings.IDS_SELECTED_DIRECTORY_IS_INVALID);
                return;
            }
            lastPath = pPath;
            viewModel.SaveLocation = pPath;
        }
    }
}
