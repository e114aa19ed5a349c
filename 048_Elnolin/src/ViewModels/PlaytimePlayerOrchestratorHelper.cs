/*
 * Carries playback and media-item status in two event-argument types and adds helpers that read
 * playback state from a MainViewStatus. GetPlaybackController and GetPlaybackViewModelType both go
 * through GetPlaybackViewModel, so a null context yields null rather than an exception. A
 * repeat-mode converter maps music playback modes to playlist modes through an enum attribute.
 */
using System;

using Elnolin.Helper;
using Elnolin.Sdk.ViewModels;

using Ellemex.Library.Helper;

using static Ellemex.Library.Storage.MusicPlaybackIndependencySetting;

namespace Elnolin.ViewModels
{
    public class PlaybackStatusChangedEventArgs : EventArgs
    {
        public bool IsPlaybackViewExit { get; set; }
        
        public bool IsResumePlayback { get; set; }
        
        public string DiscPath { get; set; }
    }

    public class MediaItemStatusChangedEventArgs : EventArgs
    {
        public bool CanResume { get; set; }
        
        public object ContextData { get; set; }
    }

#region Extension Methods

    internal static class MainViewStatusExtensions
    {
        public static IPlaybackViewModel GetPlaybackViewModel(this MainViewStatus context)
        {
            IPlaybackViewModel viewModel = null;
            if (context != null)
            {
                // The as cast gives null when the view model does not implement
                // IPlaybackViewModel.
                viewModel = context.ViewModel as IPlaybackViewModel;
            }
            return viewModel;
        }

        public static PlaybackController GetPlaybackController(this MainViewStatus context)
        {
            // Extension methods can run on a null context, since GetPlaybackViewModel checks for
            // null.
            var viewModel = context.GetPlaybackViewModel();
            PlaybackController controller = null;
            if (viewModel != null)
            {
                controller = viewModel.Controller;
            }
            return controller;
        }

        public static Type GetPlaybackViewModelType(this MainViewStatus context)
        {
            var viewModel = context.GetPlaybackViewModel();
            Type type = null;
            if (viewModel != null)
            {
                // GetType returns the concrete runtime class, not the IPlaybackViewModel
                // interface.
                type = viewModel.GetType();
            }
            return type;
        }
    }

    internal static class MusicPlaybackExtensions
    {
        public static PlaylistRepeatMode ToPlaylistRepeatMode(this MusicPlaybackRepeatMode mode)
        {
            // Modes without a GenericAttribute fall back to PlaylistRepeatMode.None.
            if (EnumAttributeHelper.TryGetAttribute(mode, out GenericAttribute attribute))
            {
                return (PlaylistRepeatMode)attribute.Value;
            }
            return PlaylistRepeatMode.None;
        }
    }
#endregion
}
