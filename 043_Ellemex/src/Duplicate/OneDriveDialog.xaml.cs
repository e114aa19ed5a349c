/*
 * Tool window that uses the UserControl it is given as its data context, is owned by the main
 * window, and closes on OK.
 */
using Ellemex.Framework.UXLibrary.Controls;
using System.Windows.Automation;
using System.Windows.Controls;

namespace Ellemex.Duplicate
{
	/// <summary>
	/// Interaction logic for OneDriveDialog.xaml
	/// </summary>
	public partial class OneDriveDialog : ToolWindow
	{
		public OneDriveDialog(UserControl viewModel)
		{
			this.DataContext = viewModel;
			this.Owner = System.Windows.Application.Current.MainWindow;
			InitializeComponent();
		}

        private void okButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
