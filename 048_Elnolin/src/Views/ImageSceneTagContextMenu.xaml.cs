using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for ImageSceneTagContextMenu.xaml
	/// </summary>
	[ExportMenuContainer("MainViewMode.ImageSceneTagBrowsing")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class ImageSceneTagContextMenu : CompositionItemsContainer
	{
		/// <summary>
		/// Context menu for scene tag browsing.
		/// </summary>
		public ImageSceneTagContextMenu()
		{
			InitializeComponent();
		}
	}
}
