/*
 * Menu container exported under five image menu keys, so one class serves every image "More" menu;
 * each import receives its own instance.
 */
using System.ComponentModel.Composition;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Composition;

namespace Elnolin.Views
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [ExportMenuContainer("MenuButtonImageVideo.More.Image")]
    [ExportMenuContainer("MenuButtonImageVideo.Marked.More.Image")]
    [ExportMenuContainer("MenuButtonImageVideo.Image.SmartAlbum.More")]
    [ExportMenuContainer("MenuButtonImageVideo.Image.Album.More")]
    [ExportMenuContainer("MenuButtonImageVideo.Image.Tags.More")]
    public class ImageVideoBrowsingMoreImage : ImageVideoBrowsingMore
    {
        /// <summary>
        /// Returning a constant false is the only member that separates this class from
        /// ImageVideoBrowsingMoreVideo, which returns true.
        /// </summary>
        public override bool IsVideo
        {
            get { return false; }
        }
    }
}
