/*
 * Pairs a library File entity with its LibraryItemViewModel.
 */
using Ellemex.Framework.MediaLibrary;

namespace Elnolin.Sdk.ViewModels
{
    public interface ISlideshowItemViewModel
    {
        File FileEntity { get; }
        LibraryItemViewModel LibraryItemViewModel { get; }
    }
}
