using System.Collections.Generic;

namespace SelleVan.Editing.Internal
{
    /// <summary>
    /// Keeps a clip and its linked clip on the paired track (a video and its own audio) together.
    /// </summary>
    internal static class ItemHelper
    {
        /// <summary>
        /// A clip with a link changed (it was added, or it is a new piece of a cut clip). When the
        /// paired track holds a clip of the same asset at the same place, the two are linked to
        /// each other; when the linked clip lies across the new piece's start, it is cut there
        /// first, and its new piece is linked in turn.
        /// </summary>
        internal static void OnLinkageItemChanged(object sender, LinkageItemChangedEventArgs e)
        {
            Track track = sender as Track;
            SourceItem item = e == null ? null : e.SourceItem;
            if (track == null || item == null)
            {
                return;
            }
            Track paired = track is VideoTrack ? (Track)((VideoTrack)track).AudioTrack : track.Parent as VideoTrack;
            if (paired == null)
            {
                return;
            }
            SourceItem buddy = FindAt(paired, item);
            if (buddy == null)
            {
                foreach (VisualItem visualItem in new List<VisualItem>(paired.Items))
                {
                    SourceItem other = visualItem as SourceItem;
                    if (other != null && other.AssetID == item.AssetID
                        && other.StartTime < item.StartTime && other.StartTime + other.Duration > item.StartTime)
                    {
                        paired.Cut(other, item.StartTime);
                        break;
                    }
                }
                buddy = FindAt(paired, item);
            }
            if (buddy != null)
            {
                item.LinkedItem = buddy;
                buddy.LinkedItem = item;
            }
        }

        private static SourceItem FindAt(Track track, SourceItem item)
        {
            foreach (VisualItem visualItem in track.Items)
            {
                SourceItem other = visualItem as SourceItem;
                if (other != null && other != item && other.AssetID == item.AssetID
                    && other.StartTime == item.StartTime && other.Duration == item.Duration)
                {
                    return other;
                }
            }
            return null;
        }

        /// <summary>
        /// A built-in effect that is shown again gives its settings back to the engine.
        /// </summary>
        internal static void ResetBasicEffectFxPropertyConfig(bool isVisible, EffectItem item)
        {
            if (!isVisible || item == null || item.EffectProperty == null)
            {
                return;
            }
            foreach (FXProperty property in item.EffectProperty.Properties)
            {
                property.SyncToNee();
            }
        }
    }
}
