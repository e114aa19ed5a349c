/*
 * Menu container exported under an add-to menu key. NonShared creation gives each import a new
 * instance, and the constructor only loads its XAML into the CompositionItemsContainer base.
 */
using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Misc.Reporting;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Commands;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaction logic for MovieBrowsingAddTo.xaml
    /// </summary>
	[ExportMenuContainer("MenuButtonImageVideo.MovieAlbum.AddTo")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MovieBrowsingAddTo : CompositionItemsContainer
    {
        public MovieBrowsingAddTo()
        {
            InitializeComponent();
        }
    }
}
