/*
 * Binds SmartAlbumLastView to concrete managers. The image and video variants differ only in which
 * smart album manager view model the container injects, and both are NonShared exports, so each
 * request builds a new view.
 */
#region Using Directives

using global::System.ComponentModel.Composition;

using global::Ellemex.Framework.MediaLibrary;

using global::Elnolin.ViewModels;

#endregion

namespace Elnolin.Features.LastView
{
    [PartCreationPolicy(CreationPolicy.NonShared), Export]
    internal class ImageSmartAlbumLastView : SmartAlbumLastView
    {
        /// <summary>
        /// The manager type requested here decides which sidebar items FindAlbum searches.
        /// </summary>
        [ImportingConstructor]
        public ImageSmartAlbumLastView(global::Elnolin.Sdk.ViewModels.IMainViewModel mainView,
        ImageSmartAlbumManagerViewModel smartAlbumManager) : base(mainView, smartAlbumManager)
        {
        }
    }

    [PartCreationPolicy(CreationPolicy.NonShared), Export]
    internal class VideoSmartAlbumLastView : SmartAlbumLastView
    {
        [ImportingConstructor]
        public VideoSmartAlbumLastView(global::Elnolin.Sdk.ViewModels.IMainViewModel mainView,
            VideoSmartAlbumManagerViewModel smartAlbumManager)
            : base(mainView, smartAlbumManager)
        {
        }
    }
}
