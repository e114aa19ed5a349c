/*
 * Declares editing state and load error codes, and IEditItem, which groups one movie with its
 * library, settings and undo history.
 */
using SelleVan.Movie.Interface;
using SelleVan.Assets.Interface;
using SelleVan.MovieOption.Interface;
using SelleVan.Utilities.UndoRedo;

using MFEditing;
using NEEPro;
using SelleVan.EffectProperties;
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Assets;
using SelleVan.Movie;
using System.Windows.Media.Animation;

namespace SelleVan.Editing.Interface
{
    /// <summary>
    /// Idle, Loading and TrimEdit are aliases of IsOutEditing, IsInLoading and IsInEditing, not
    /// separate states.
    /// </summary>
    public enum EditingStatus
    {
        IsInEditing,
        IsInLoading,
        IsInUndoRedo,
        IsOutEditing,
        IsInApplyingMovieTheme,
        // 040's names of the same states.
        Idle = IsOutEditing,
        Loading = IsInLoading,
        TrimEdit = IsInEditing,
    }

    /// <summary>
    /// NoError is 0; ErrorUnknown and HasError reuse Unknown (1) and FilesLoadFailed (2).
    /// </summary>
    public enum LoadError
    {
        NoError,
        Unknown,
        FilesLoadFailed,
        HardwareCheckingFailed,
        ErrorUnknown = Unknown,
        // A load that failed for any reason.
        HasError = FilesLoadFailed,
    }

    public interface IEditItem
    {
        IMovie Movie { get; }
        ILibrary Library { get; }
        IMovieSetting Setting { get; }
        History History { get; }
    }
}
