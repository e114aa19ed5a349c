/*
 * Decides whether a media item may be played: any error state rejects it, a file that is not
 * offline is accepted, and an offline file passes only when OneDrive support is enabled.
 */
using Ellemex.MediaLibrary;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
    public static class Extensions
    {
        public static bool IsValidForPlaying(this IUIMediaItem item, bool isOneDriveSupported)
        {
            if (item.ErrorState != ErrorState.None)
            {
                return false;
            }

            if (!item.IsFileOffline)
            {
                return true;
            }

            if (!isOneDriveSupported)
            {
                return false;
            }

            // Only a LibraryItemViewModel carries the OneDrive offline state, so any other item
            // type fails here.
            var libraryItemViewModel = item as LibraryItemViewModel;
            return libraryItemViewModel != null && libraryItemViewModel.IsOneDriveFileOffline;
        }
    }
}
