/*
 * Code-behind for a detail list view built on MediaItemMusicViewBase2. The static constructor sets
 * a trace mark and runs designer support setup once per type, before any instance exists.
 * ContentView gives the base class the list box declared in XAML.
 */
using Ellemex.Library.Diagnostics;
using Elnolin.Helper;
using Elnolin.ViewModels;
using Elnolin.Sdk.List;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for BIUShareMediaItemDetailListView.xaml
	/// </summary>
	public partial class BIUShareMediaItemDetailListView : MediaItemMusicViewBase2
	{
		#region ModuleInitializer

		static BIUShareMediaItemDetailListView()
		{
			Trace.SetMark(typeof(BIUShareMediaItemDetailListView).FullName + " (.cctor)");
			DesignerSupport.Initialize();
		}

		#endregion

		public BIUShareMediaItemDetailListView()
		{
			InitializeComponent();
		}

		protected override ListBox ContentView
		{
			get
			{
				return contentView;
			}
		}
	}
}
