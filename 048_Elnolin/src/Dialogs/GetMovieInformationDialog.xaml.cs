/*
 * Turns a close of the movie information dialog into a cancel request: when the view model taken
 * from the composition container says its close button was clicked, closing stops and that view
 * model's cancel command runs afterwards.
 */
namespace Elnolin.Dialogs
{
	using System;
	using System.Windows;
	using Ellemex.Framework.UXLibrary.Controls;
	using Elnolin.Sdk;
	using Elnolin.ViewModels;

	/// <summary>
	/// Dialog for getting movie information.
	/// </summary>
	public partial class GetMovieInformationDialog : ToolWindow
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public GetMovieInformationDialog( )
		{
			// call the initialize component.
			this.InitializeComponent( );
		}

		private void ToolWindow_Closing( object sender, System.ComponentModel.CancelEventArgs e )
		{
			var viewModel = CompositionHelper.Default.Container.GetExportedValue<MovieAndTVShowInformationViewModel>( );

			if( viewModel != null && viewModel.IsCloseButtonClicked )
			{
				// BeginInvoke queues the command, so it runs only after this Closing handler has
				// returned.
				this.Dispatcher.BeginInvoke( new Action( ( ) =>
				{
					if( viewModel.CancelCommand.CanExecute( null ) )
					{
						viewModel.CancelCommand.Execute( null );
					}
				} ) );

				e.Cancel = true;
			}
		}
	}
}
