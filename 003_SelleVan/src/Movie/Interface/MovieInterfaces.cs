/*
 * Declares the movie model and the view state over it. IMovie looks up items by ItemId, and each
 * IMovieItem gives its id, its kind and an untyped virtual item. IMovieView joins the current
 * selection with the items at the current time.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SelleVan.EffectProperties;
using SelleVan.Editing;
using SelleVan.Assets;
using SelleVan.Common;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Movie.Interface
{   
    public interface IMovie
    {
        MovieId Id { get; }
        MovieMode MovieMode { get; }
        long Duration { get; }

        void Initialize();

        IMovieItem GetMovieItem(ItemId id);
    }

    public interface IMovieItem
    {
        ItemId ItemID { get; }
        ItemType ItemType { get; }

        /// <summary>
        /// Typed as object, so callers must cast the result to the concrete type they expect.
        /// </summary>
        Object GetVirtualItem { get; }
    }

    /// <summary>
    /// Current Selected items API
    /// </summary>
    public interface ISelected
    {
        List<IMovieItem> SelectedItems { get; }
        List<IMovieItem> SelectedItemsUnderCurrentTime { get; }
        IMovieItem OnlySelectedItem { get; set; }
    }

    public interface ITimeShow
    {
        long CurrentTime { get; }
        /// <summary>
        /// every item list represent one track, 
        /// only support video/image etc. and effect
        /// </summary>
        List<IMovieItem> ItemsUnderCurrentTime { get; }
    }

    public interface IMovieView
    {
        ISelected Selected { get; }
        ITimeShow TimeShow { get; }
    }
}
