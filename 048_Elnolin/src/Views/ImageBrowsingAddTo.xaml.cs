/*
 * Code-behind for a composition items container that is exported as the "add to" menu container
 * under five menu button keys: images, faces, image albums, image places and image scene tags. It
 * only loads its XAML, and each import gets its own instance.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for ImageBrowsingAddTo.xaml
	/// </summary>
	[ExportMenuContainer("MenuButtonImageVideo.AddToButton.Image")]
	[ExportMenuContainer("MenuButtonImageVideo.Faces.AddToButton")]
	[ExportMenuContainer("MenuButtonImageVideo.ImageAlbum.AddTo")]
	[ExportMenuContainer("MenuButtonImageVideo.ImagePlace.AddToButton")]
	[ExportMenuContainer("MenuButtonImageVideo.ImageSceneTag.AddToButton")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class ImageBrowsingAddTo : CompositionItemsContainer
	{
		public ImageBrowsingAddTo()
		{
			InitializeComponent();
		}
	}
}
