/*
 * Menu container exported under five video menu keys, so one class serves every video "More" menu;
 * each import receives its own instance.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMenuContainer("MenuButtonImageVideo.More.Video")]
    [ExportMenuContainer("MenuButtonImageVideo.Marked.More.Video")]
    [ExportMenuContainer("MenuButtonImageVideo.Video.SmartAlbum.More")]
    [ExportMenuContainer("MenuButtonImageVideo.Video.Album.More")]
    [ExportMenuContainer("MenuButtonImageVideo.Video.Tags.More")]
    public class ImageVideoBrowsingMoreVideo : ImageVideoBrowsingMore
    {
        /// <summary>
        /// Returning a constant true is the only member that separates this class from
        /// ImageVideoBrowsingMoreImage, which returns false.
        /// </summary>
        public override bool IsVideo
        {
            get { return true; }
        }
    }
}
