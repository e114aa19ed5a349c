/*
 * Base class for grouping models: each supplies its own ViewSetting and GroupingMode, and may
 * override the title, back button and content texts, the group description and whether grouping
 * applies. Thumbnail size and display mode are not stored here but read and written through
 * ViewSetting.
 */
using System.ComponentModel;

using Elnolin.Core;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    public abstract class MediaItemGroupingModel
    {
        public virtual GroupDescription GroupDescription
        {
            // Null by default, so the base model supplies no grouping rule.
            get { return null; }
        }

        public virtual string Title
        {
            get { return string.Empty; }
        }

        public virtual string BackButtonTitle
        {
            get { return string.Empty; }
        }

        public virtual string GetContentText(bool isSingleSelection)
        {
            return string.Empty;
        }

        public abstract ViewSetting ViewSetting { get; }

        public virtual bool NeedGrouping
        {
            get { return true; }
        }

        public int ThumbnailSize
        {
            // Stores nothing itself: reads and writes the subclass's ViewSetting, so a change here
            // is a change to that setting.
            get { return (int)ViewSetting.ThumbnailSize.Value; }
            set { ViewSetting.ThumbnailSize = value; }
        }

        public MediaItemDisplayMode MediaItemDisplayMode
        {
            get { return ViewSetting.MediaItemDisplayMode.Value; }
            set { ViewSetting.MediaItemDisplayMode = value; }
        }

        public abstract MediaItemGroupingMode GroupingMode { get; }
    }
}
