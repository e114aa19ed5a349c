using SelleVan.Editing;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// Fills a movie-wizard movie's empty intro and outro placeholders with copies of the first and
    /// last content items (IntroOutroAutoFillerHelper finds them).
    /// </summary>
    public class IntroOutroAutoFiller
    {
        /// <summary>
        /// True when an empty intro or outro was filled.
        /// </summary>
        public bool Fill()
        {
            var item = EditingSolution.Manager.CurrentItem;
            var timeline = item == null ? null : item.Movie as Timeline;
            if (timeline == null || !timeline.IsIntroOutroProxyEmpty())
                return false;

            VisualItem firstItem = null;
            VisualItem lastItem = null;
            timeline.GetFirstAndLastItem(ref firstItem, ref lastItem);
            if (firstItem == null && lastItem == null)
                return false;

            if (firstItem != null)
                timeline.AddDefaultIntroOutroProxyItem((VisualItem)firstItem.Clone(), true);
            if (lastItem != null)
                timeline.AddDefaultIntroOutroProxyItem((VisualItem)lastItem.Clone(), false);
            return true;
        }
    }
}
