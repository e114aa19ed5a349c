/*
 * Code-behind for the Create New menu container of place browsing. It is exported by name for the
 * image/video place menu, and each import gets its own instance.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Ellemex.Library.Extensions;
using System.ComponentModel.Composition;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaktionslogik für PlaceBrowsingCreateNew.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMenuContainer("MenuButtonImageVideo.Place.CreateNew")]
    public partial class PlaceBrowsingCreateNew : CompositionItemsContainer
    {
        public PlaceBrowsingCreateNew()
        {
            InitializeComponent();
        }
    }
}
