namespace Elnolin.Dialogs
{
	using System.Windows;
	using System.Windows.Controls;
	using Ellemex.Framework.UXLibrary.Controls;
	using Elnolin.Sdk;
	using Elnolin.ViewModels;
	using Elnolin.ViewModels.Music;

	/// <summary>
	/// A dialog for edit CD information.
	/// </summary>
	public partial class EditCDInformationDialog : ToolWindow
	{
		/// <summary>
		/// A constructor.
		/// </summary>
		public EditCDInformationDialog( )
		{
			this.InitializeComponent( );
		}

		/// <summary>
		/// Shared by the OK and Cancel buttons; it only closes the window, so both end the dialog
		/// the same way here.
		/// </summary>
		private void btn_Click( object sender, RoutedEventArgs e )
		{
			this.Close();
		}
	}
}
