namespace Elnolin.Views
{
	using System.Windows;
	using System.Windows.Input;

	using Ellemex.Library.Diagnostics;

	using Elnolin.Helper;
	using Elnolin.Sdk.List;
	using Elnolin.ViewModels;

	/// <summary>
	/// Interaction logic for MediaItemMusicDetailListGenreView.xaml.
	/// </summary>
	public partial class MediaItemMusicDetailListGenreView : MediaItemMusicViewBase2
	{
		#region Static Constructors

		/// <summary>
		/// Initializes static members of the <see cref="MediaItemMusicDetailListGenreView"/> class.
		/// </summary>
		static MediaItemMusicDetailListGenreView()
		{
			// The mark is set once per type, on first use, before the designer setup runs.
			Trace.SetMark(typeof(MediaItemMusicDetailListGenreView).FullName + " (.cctor)");

			// Runs before any instance exists, so the XAML designer support is ready when the
			// first view is built.
			DesignerSupport.Initialize();
		}

		#endregion // Static Constructors

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="MediaItemMusicDetailListGenreView"/> class.
		/// </summary>
		public MediaItemMusicDetailListGenreView()
		{
			// Builds the XAML tree, which creates contentView; ContentView returns null until this
			// has run.
			this.InitializeComponent();
		}
		#endregion Constructors

		/// <summary>
		/// Gets the content view.
		/// </summary>
		/// <value>The content view.</value>
		protected override ListBox ContentView => this.contentView;

		/// <summary>
		/// contentViews the preview mouse right button down.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The e.</param>
		private void contentView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			// A right-click in the list clears any album-cover selection, so a context menu acts
			// on the list items, not on an album.
			if (this.DataContext is IMusicViewModel viewModel)
			{
				viewModel.SetAlbumCoverSelected(false, null);
			}
		}
	}
}
