/*
 * Code-behind for the "add to" menu container of the TV show album menu button, which only loads
 * its XAML. Each import gets a new instance.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for TVShowBrowsingAddTo.xaml
	/// </summary>
	[ExportMenuContainer("MenuButtonImageVideo.TVShowAlbum.AddTo")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class TVShowBrowsingAddTo : CompositionItemsContainer
	{
		public TVShowBrowsingAddTo()
		{
			InitializeComponent();
		}
	}
}
