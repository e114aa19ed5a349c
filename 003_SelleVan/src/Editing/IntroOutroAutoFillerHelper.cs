/*
 * Extension methods on Timeline that find and fill an empty intro or outro slot. A slot is the
 * first or last item of a VideoTrack. It counts as empty when it is either a MovieWizard
 * PlaceholderItem with no ProxyItem, or a CompositeItem that holds one placeholder with no
 * ProxyItem and is itself MovieWizard or has a MovieWizard first nested item.
 * IsIntroOutroProxyEmpty reports whether such a slot exists, GetFirstAndLastItem picks the content
 * items next to the slots, and AddDefaultIntroOutroProxyItem fills a slot. The same slot test is
 * written out in all three methods, so a change to it must be made in each.
 */
using SelleVan.Assets.Interface;
using SelleVan.Editing.Extensions;
using System.Linq;

namespace SelleVan.Editing
{
    /// <summary>
    /// This class is provide the helper function for add the intro/outro if the intro or outro proxy empty.
    /// </summary>
    public static class IntroOutroAutoFillerHelper
    {
        public static string AUTO_FILLER_TAG = "001EE519-D950-4326-BB4C-EC085BF78E9F";

        /// <summary>
        /// Looks at every VideoTrack, not just the main one, and returns true at the first empty
        /// slot found at either end. A track with a single item tests that item twice, once as
        /// first and once as last.
        /// </summary>
        public static bool IsIntroOutroProxyEmpty(this Timeline timeline)
        {
            foreach (var track in timeline.Tracks)
            {
                var mainVideoTrack = track as VideoTrack;
                if (mainVideoTrack != null)
                {
                    VisualItem currentItem = null;
                    for (int i = 0; i < 2; ++i)
                    {
                        // Pass 0 tests the first item and pass 1 the last.
                        currentItem = i == 0 ? track.Items.FirstOrDefault() : track.Items.LastOrDefault();

                        if (currentItem != null)
                        {
                            if (currentItem is CompositeItem)
                            {
                                var compItem = currentItem as CompositeItem;
                                var secondItem = (currentItem as CompositeItem).NestedItems.FirstOrDefault();
                                if ((currentItem.GroupType == ItemGroupType.MovieWizard ||
                                   ( secondItem != null && secondItem.GroupType == ItemGroupType.MovieWizard)) &&
                                    compItem.IsOnlyOnePlaceholderItem &&
                                    (compItem.PlaceholderItems[0] as PlaceholderItem).ProxyItem == null)
                                {
                                    return true;
                                }
                            }
                            else if (currentItem is PlaceholderItem &&
                                     currentItem.GroupType == ItemGroupType.MovieWizard &&
                                     (currentItem as PlaceholderItem).ProxyItem == null)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        public static AssetId GetAsset(this Timeline timeline, string path)
        {
            return timeline.MyLibrary.GetAssetWithoutAddCategory(path);
        }

        /// <summary>
        /// Writes firstItem and lastItem only when it finds a candidate, so the fallback at the end
        /// runs only if both come in null and stay null. An empty intro slot gives the first
        /// non-TextItem after the first item, and an empty outro slot gives the last non-TextItem
        /// before the last item. Both need a track with more than two items.
        /// </summary>
        public static void GetFirstAndLastItem(this Timeline timeline, ref VisualItem firstItem, ref VisualItem lastItem)
        {
            // The loop does not stop at a match, so a later video track with an empty slot
            // overwrites the result from an earlier one.
            foreach (var track in timeline.Tracks)
            {
                var mainVideoTrack = track as VideoTrack;
                if (mainVideoTrack != null)
                {
                    VisualItem currentItem = null;

                    for (int i = 0; i < 2; ++i)
                    {
                        currentItem = i == 0 ? track.Items.FirstOrDefault() : track.Items.LastOrDefault();
                        if (currentItem != null)
                        {
                            bool found = false;

                            if (currentItem is CompositeItem)
                            {
                                var compItem = currentItem as CompositeItem;
                                var secondItem = (currentItem as CompositeItem).NestedItems.FirstOrDefault();
                                if ((currentItem.GroupType == ItemGroupType.MovieWizard ||
                                    (secondItem != null && secondItem.GroupType == ItemGroupType.MovieWizard))
                                    && compItem.IsOnlyOnePlaceholderItem && (compItem.PlaceholderItems[0] as PlaceholderItem).ProxyItem == null)
                                {
                                    found = true;
                                }
                            }
                            else if (currentItem is PlaceholderItem
                                && currentItem.GroupType == ItemGroupType.MovieWizard && (currentItem as PlaceholderItem).ProxyItem == null)
                            {
                                found = true;
                            }

                            if (found)
                            {
                                int count = mainVideoTrack.Items.Count;
                                // Example: the items are [intro, Text, clip, outro] and the intro
                                // slot is empty, so count is 4 and j runs from 1 to 2. The
                                // TextItem at 1 is skipped and clip at 2 is taken.
                                if (count > 2)
                                {
                                    if (i == 0)
                                    {
                                        for (int j = 1; j <= count - 2; ++j)
                                        {
                                            if (!(mainVideoTrack.Items[j] is TextItem))
                                            {
                                                firstItem = mainVideoTrack.Items[j];
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        for (int j = count - 2; j >= 1; --j)
                                        {
                                            if (!(mainVideoTrack.Items[j] is TextItem))
                                            {
                                                lastItem = mainVideoTrack.Items[j];
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }

            if (firstItem == null && lastItem == null)
            {
                // Index 0 maps to MainVideoTrack, and any other index is cast from Tracks. Items 1
                // and Count - 2 are taken as they are, TextItem or not; with 5 items that gives
                // indexes 1 and 3.
                var index = timeline.GetFirstNonEmptyVideoTrackIndex();
                var mainVideoTrack = (index == 0) ? timeline.MainVideoTrack : (VideoTrack)timeline.Tracks[index];
                if (mainVideoTrack != null && mainVideoTrack.Items.Count > 2)
                {
                    firstItem = mainVideoTrack.Items[1];
                    lastItem = mainVideoTrack.Items[mainVideoTrack.Items.Count - 2];
                }
            }
        }

        /// <summary>
        /// Returns at once for a null timeline. Otherwise it sets the item's FrameRate to the
        /// timeline's before any replacement. For each VideoTrack it then checks the first item
        /// when intro is true and the last item otherwise. An empty composite has its placeholder
        /// swapped through ReplaceItem, and an empty bare placeholder is replaced on the track.
        /// </summary>
        public static void AddDefaultIntroOutroProxyItem(this Timeline timeline, VisualItem item, bool intro)
        {
            if (timeline == null)
            {
                return;
            }
            item.FrameRate = timeline.FrameRate;
            foreach (var track in timeline.Tracks)
            {
                var mainVideoTrack = track as VideoTrack;
                if (mainVideoTrack != null)
                {
                    VisualItem currentItem = null;
                    currentItem = intro ? track.Items.FirstOrDefault() : track.Items.LastOrDefault();

                    if (currentItem != null)
                    {
                        if (currentItem is CompositeItem)
                        {
                            var compItem = currentItem as CompositeItem;
                            var secondItem = (currentItem as CompositeItem).NestedItems.FirstOrDefault();
                            if ((currentItem.GroupType == ItemGroupType.MovieWizard ||
                                (secondItem != null && secondItem.GroupType == ItemGroupType.MovieWizard))
                                && compItem.IsOnlyOnePlaceholderItem
                                && (compItem.PlaceholderItems[0] as PlaceholderItem).ProxyItem == null)
                            {
                                compItem.ReplaceItem(compItem.PlaceholderItems[0], item, false);
                            }
                        }
                        else if (currentItem is PlaceholderItem &&
                                 currentItem.GroupType == ItemGroupType.MovieWizard &&
                                 (currentItem as PlaceholderItem).ProxyItem == null)
                        {
                            mainVideoTrack.Replace(currentItem, item, false);
                        }
                    }
                }
            }
        }
    }
}
