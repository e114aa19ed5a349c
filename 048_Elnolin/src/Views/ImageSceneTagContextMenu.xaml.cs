using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for ImageSceneTagContextMenu.xaml
	/// </summary>
	[ExportMenuContainer("MainViewMode.ImageSceneTagBrowsing")]
	public partial class ImageSceneTagContextMenu : CompositionItemsContainer
	{
		/// <summary>
		/// Context menu for scene tag browsing; no creation policy is set, unlike the other
		/// containers.
		/// </summary>
		public ImageSceneTagContextMenu()
		{
			InitializeComponent();
		}
	}
}
