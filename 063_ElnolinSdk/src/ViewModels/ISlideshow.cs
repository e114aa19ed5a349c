using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ellemex.Framework.MediaLibrary;
using Elnolin.EllemexLib.Playback;
using Elnolin.Sdk.Interfaces;

namespace Elnolin.Sdk.ViewModels
{
    public interface ISlideshow:INamedItem
    {
        SlideshowTheme Theme { get; set; }

        Uri ThemeThumbnailUri { get; }

        string ThemeName { get; }

        /// <summary>
        /// Gets the items.
        /// </summary>
        ICollectionView Items { get; }

        /// <summary>
        /// VisualItems can differ from Items; VisualItemsCount counts VisualItems, ItemsCount
        /// counts Items.
        /// </summary>
        ICollectionView VisualItems { get; }

        /// <summary>
        /// Number of <see cref="Items"/>
        /// </summary>
        int ItemsCount { get; }

        int VisualItemsCount { get; }

        /// <summary>
        /// AllItems is typed; InternalItems exposes the raw objects.
        /// </summary>
        IEnumerable<ISlideshowItem> AllItems { get; }

        IEnumerable<object> InternalItems { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the intro should be skipped.
        /// </summary>
        bool SkipIntro { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the outro should be skipped.
        /// </summary>
        bool SkipOutro { get; set; }

        /// <summary>
        /// Gets the slideshow primary key.
        /// </summary>
        long PKSlideshow { get; }

        /// <summary>
        /// Gets or sets the opening title.
        /// </summary>
        string OpeningTitle { get; set; }

        /// <summary>
        /// Gets or sets the closing title.
        /// </summary>
        string ClosingTitle { get; set; }

        /// <summary>
        /// Gets or sets the slide duration.
        /// </summary>
        TimeSpan SlideDuration { get; set; }

        /// <summary>
        /// Gets or sets the volume mix.
        /// </summary>
        int VolumeMix { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the pan and zoom is enabled.
        /// </summary>
        bool IsPanAndZoomEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether own music is enabled.
        /// </summary>
        bool IsOwnMusicEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether no background music will played.
        /// </summary>
        bool IsNoBackgroundMusic { get; set; }

        /// <summary>
        /// Deletes the slideshow.
        /// </summary>
        void Delete();

        /// <summary>
        /// Reorders the items.
        /// </summary>
        /// <param name="movedItems">The selected items.</param>
        /// <param name="insertionIndex">The index at the items inserted.</param>
        /// <param name="isCopy">if set to <c>true</c> they will be copied.</param>
        void RearrangeItems(System.Collections.IList movedItems, int insertionIndex, bool isCopy);

        /// <summary>
        /// Appends the items to the end.
        /// </summary>
        /// <param name="itemsToAppend">The items to append.</param>
        void AppendItems(IEnumerable<ISlideshowItem> itemsToAppend);

        /// <summary>
        /// Removes the specified items.
        /// </summary>
        /// <param name="itemsToRemove">The items to remove.</param>
        void RemoveItems(IEnumerable<ISlideshowItem> itemsToRemove);

        /// <summary>
        /// Call with library file change events so the slideshow can match its items.
        /// </summary>
        void OnFilesChanged(MediaLibraryFilesChangedEventArgs e);

        /// <summary>
        /// Call when the UI language changes so theme names and titles are reloaded.
        /// </summary>
        void RefreshLocalization();

    }
}
