/*
 * Code-behind for a menu container exported under three container keys. The non-shared creation
 * policy gives each import its own instance, and the constructor loads the XAML-defined content.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
/// <summary>
/// Interaction logic for VideoBrowsingAddTo.xaml
/// </summary>

[PartCreationPolicy(CreationPolicy.NonShared)]
[ExportMenuContainer("MenuButtonImageVideo.AddToButton.Video")]
[ExportMenuContainer("MenuButtonImageVideo.VideoAlbum.AddTo")]
[ExportMenuContainer("MenuButtonImageVideo.VideoPlace.AddToButton")]
public partial class VideoBrowsingAddTo : CompositionItemsContainer
{
    public VideoBrowsingAddTo()
    {
        InitializeComponent();
    }
}
}
