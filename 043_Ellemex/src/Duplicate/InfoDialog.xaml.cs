/*
 * Tool window shown centred over the application's main window, which becomes its owner unless
 * this dialog is itself the main window.
 */
using Ellemex.Framework.UXLibrary.Controls;
using System.Windows;
using System.Windows.Media.Animation;

namespace Ellemex.Duplicate
{
	/// <summary>
	/// Interaction logic for InfoDialog.xaml
	/// </summary>
	public partial class InfoDialog : ToolWindow
	{
		#region Constructors

		public InfoDialog()
		{
			this.InitializeComponent();

            // A window cannot be its own owner, hence this check.
            if (Application.Current.MainWindow != this)
            {
                this.Owner = Application.Current.MainWindow;
            }

			this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
		}

		#endregion
	}
}
