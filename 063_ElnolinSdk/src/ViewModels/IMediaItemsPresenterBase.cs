/*
 * Exposes an add-to-library command and whether it is available.
 */
using System.Windows.Input;

namespace Elnolin.Sdk.ViewModels
{
    public interface IMediaItemsPresenterBase
    {
        ICommand AddToLibraryCommand { get; }

        bool IsAddToLibraryAvailable { get; }
    }
}
