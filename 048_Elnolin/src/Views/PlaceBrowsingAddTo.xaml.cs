/*
 * Code-behind for a menu container exported under two names, the image-place and video-place Add
 * To buttons. Both menus reuse the same XAML content, and NonShared creation gives each import a
 * fresh object.
 */
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;
using Elnolin.Sdk.Logic;
using System.ComponentModel.Composition;
using Ellemex.Library.Extensions;

namespace Elnolin.Views
{
    /// <summary>
    /// Interaktionslogik für PlaceBrowsingAddTo.xaml
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMenuContainer("MenuButtonImageVideo.ImagePlace.AddToButton")]
    [ExportMenuContainer("MenuButtonImageVideo.VideoPlace.AddToButton")]
    public partial class PlaceBrowsingAddTo : CompositionItemsContainer
    {
        public PlaceBrowsingAddTo()
        {
            InitializeComponent();
        }
    }
}
