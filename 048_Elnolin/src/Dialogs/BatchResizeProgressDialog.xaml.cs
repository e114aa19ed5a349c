/*
 * Shows batch resize progress bound to a BatchResizeViewModel from the composition container,
 * which is set as DataContext before the XAML loads.
 */
using System.Windows;
using System.Windows.Controls;
using ImageProcessLib.Interop;
using Ellemex.Framework.UXLibrary.Controls;
using Elnolin.Sdk;
using Elnolin.ViewModels;

namespace Elnolin.Dialogs
{
    /// <summary>
    /// Interaction logic for BatchResizeProgressDialog.xaml
    /// </summary>
    public partial class BatchResizeProgressDialog : ToolWindow
    {
        BatchResizeViewModel viewModel = null;

        public BatchResizeProgressDialog()
        {
            this.viewModel = CompositionHelper.Default.Container.GetExport<BatchResizeViewModel>().Value;
            if (this.viewModel != null)
                this.DataContext = this.viewModel;

            InitializeComponent();
        }
        
        /// <summary>
        /// Closes without setting DialogResult, so a ShowDialog call on this window returns false.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
