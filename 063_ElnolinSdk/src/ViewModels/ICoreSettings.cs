/*
 * Exposes core settings with change notification. Most members are read-only: flags for offline
 * files, the scroll bar mode, the image edit size limit and the availability of marked, rated and
 * recent lists. The start page and timeline sort order are writable.
 */
using System.ComponentModel;

namespace Elnolin.Sdk.ViewModels
{
    public interface ICoreSettings : INotifyPropertyChanged
    {
        bool HideOfflineFiles { get; }

        bool ShowStartPage { get; set; }

        int ImageEditMaxSize { get; }

        ScrollBarMode ScrollBarMode { get; }

        bool IsPhotoMarkedAvailable { get; }

        bool IsVideoMarkedAvailable { get; }

        bool IsMusicMarkedAvailable { get; }

        bool IsMusicRatedAvailable { get; }

        bool IsMusicRecentlyAddedAvailable { get; }

        bool IsMusicRecentlyPlayedAvailable { get; }

        bool IsTimelineSortAscending { get; set; }
    }
}
