namespace Elnolin.Views
{
	using Ellemex.Library.Diagnostics;

	using Elnolin.Helper;
	using Elnolin.Sdk.List;
	using Elnolin.Sdk.ViewModels;

	/// <summary>
	/// Interaction logic for MediaItemMarkedView.xaml.
	/// </summary>
	public partial class MediaItemMarkedView : MediaItemMusicViewBase2
	{
		#region Static Constructors

		/// <summary>
		/// Initializes static members of the <see cref="MediaItemMarkedView"/> class.
		/// </summary>
		static MediaItemMarkedView()
		{
			// The mark is set once per type, on first use, before the designer setup runs.
			Trace.SetMark(typeof(MediaItemMarkedView).FullName + " (.cctor)");

			// Runs before any instance exists, so the XAML designer support is ready when the
			// first view is built.
			DesignerSupport.Initialize();
		}

		#endregion // Static Constructors

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="MediaItemMarkedView"/> class.
		/// </summary>
		public MediaItemMarkedView()
		{
			// Creates contentView, which the base class reaches through ContentView.
			this.InitializeComponent();
		}
		#endregion Constructors

		/// <summary>
		/// Gets the content view.
		/// </summary>
		/// <value>The content view.</value>
		protected override ListBox ContentView => this.contentView;
	}
}
