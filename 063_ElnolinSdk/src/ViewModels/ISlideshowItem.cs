using System;
using Ellemex.MediaLibrary;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// Represents information about an item within a slideshow.
    /// </summary>
    public interface ISlideshowItem : IUIMediaItem
    {
        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        int Position { get; set; }

        /// <summary>
        /// Sets the duration.
        /// </summary>
        void SetDuration(TimeSpan duration);
        
        /// <summary>
        /// Null means no trim at that end.
        /// </summary>
        TimeSpan? TrimBegin { get; }
        
        TimeSpan? TrimEnd { get; }
        
        /// <summary>
        /// Play length once TrimBegin and TrimEnd are applied.
        /// </summary>
        TimeSpan DurationAfterTrim { get; }
    }
}
