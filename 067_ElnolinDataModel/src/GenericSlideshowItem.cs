/*
 * Wraps a media item as a slideshow item through MediaItemProxy and adds a position plus trim and
 * duration data. All constructors chain down to the two-argument one. That constructor starts
 * DurationAfterTrim equal to the untrimmed Duration and leaves both trims null. The copy
 * constructor then overwrites the trims and durations with the source item's values but keeps
 * position 1.
 */
namespace Elnolin.DataModel
{
    using System;

    using Ellemex.Framework.MediaLibrary;
    using Ellemex.MediaLibrary;
    using Elnolin.Sdk.Interfaces;
    using Elnolin.Sdk.ViewModels;    

    public class GenericSlideshowItem : MediaItemProxy<IUIMediaItem>, ISlideshowItem
    {
        private int position;

        public GenericSlideshowItem(ISlideshowItem item)
            : this((IUIMediaItem)item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // Position is not copied, so it stays at 1 from the chained constructor.
            TrimBegin = item.TrimBegin;
            TrimEnd = item.TrimEnd;
            Duration = item.Duration;
            DurationAfterTrim = item.DurationAfterTrim;
        }

        public GenericSlideshowItem(IUIMediaItem mediaItem)
            : this(mediaItem, 1)
        { }

        public GenericSlideshowItem(IUIMediaItem mediaItem, int position)
            : base(mediaItem)
        {
            DurationAfterTrim = Duration;
            Position = position;
        }

        public void SetDuration(TimeSpan duration)
        {
            // Only Duration changes, and DurationAfterTrim keeps its earlier value.
            Duration = duration;
        }

        public int Position
        {
            get { return position; }
            set
            {
                // The field starts at 0, so assigning 1 in the constructor counts as a change.
                if (position != value)
                {
                    position = value;
                    ReportPropertyChanged("Position");
                }
            }
        }

        public TimeSpan? TrimBegin { get; protected set; }
        public TimeSpan? TrimEnd { get; protected set; }
        public TimeSpan DurationAfterTrim { get; protected set; }
    }
}
