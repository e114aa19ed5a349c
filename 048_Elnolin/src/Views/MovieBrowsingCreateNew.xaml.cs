/*
 * Code-behind for the "create new" menu container of the movie menu button, which only loads its
 * XAML. Each import gets a NonShared instance.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
	/// <summary>
	/// Interaction logic for MovieBrowsingCreateNew.xaml
	/// </summary>
	[ExportMenuContainer("MenuButtonImageVideo.Movie.CreateNew")]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public partial class MovieBrowsingCreateNew : CompositionItemsContainer
	{
		public MovieBrowsingCreateNew()
		{
			InitializeComponent();
		}
	}
}
