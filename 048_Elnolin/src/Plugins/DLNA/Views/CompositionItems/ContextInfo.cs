/*
 * Records, at the moment a play-to device is clicked, where the request came from and what is
 * currently playing, and derives from that whether playback must stop before switching devices.
 * The constructor compares the clicked device with the device selected in PlayToModel. It then
 * sorts the data context into a sidebar item, the main view model, or any main view model base,
 * and reads the active player context and its playback controller. It resolves the main view and
 * its current view model, falling back to the composition container. Every property is set only in
 * the constructor, and ShallStop combines them afterwards.
 */
using System;
using System.Linq;
using MediaController.PlayTo;
using Elnolin.Sdk;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.ViewModels;
using Elnolin.ViewModels;
using Elnolin.Helper;
using Ellemex.MediaLibrary;

namespace Elnolin.Plugins.DLNA.Views.CompositionItems
{
    internal sealed class ContextInfo
    {
        internal ContextInfo(object dataContext, IPlayToDeviceItem device)
        {
            // get device that is going to play
            IPlayToDeviceItem selectedDevice = PlayToModel.Instance.SelectedItem;

            // True when the clicked device differs from the one PlayToModel has selected; this is
            // read before any switch happens, so it reflects the state at click time.
            IsChangeOfDeviceWanted = !selectedDevice.Equals(device);
            MainViewStatus playingView;
            MainViewModelBase viewModelBaseInternal;

            if (dataContext is SidebarItem)
            {
                IsCalledFromSidebar = true;
            }

            if (dataContext is MainViewModel)
            {
                IsCalledFromRestoreViewButton = true;
                MainView = dataContext as MainViewModel;
            }

            // get playing information

            viewModelBaseInternal = dataContext as MainViewModelBase;

            // Only contexts deriving from MainViewModelBase supply playing information; for
            // sidebar items and other contexts the playing flags stay false.
            if (viewModelBaseInternal != null)
            {
                playingView = viewModelBaseInternal.MainView.ActivePlayerContext;
                // Keeps a MainView already taken from the restore-view case; otherwise uses the
                // context's own MainView, which stays null here if that is not a MainViewModel.
                if (MainView == null) MainView = viewModelBaseInternal.MainView as MainViewModel;

                MainViewModelBase lastPB = playingView == null ? null : playingView.ViewModel;
                // Reference comparison: the context counts as the active player only when it is
                // the very view model behind the active player context.
                IsActivePlayer = lastPB == viewModelBaseInternal;
                IsPurePlayingView = viewModelBaseInternal.IsPurePlayingView;

                ActivePlaybackController = playingView.GetPlaybackController();
                // A paused controller also counts, so IsSomethingPlaying is true for playing or
                // paused playback.
                IsSomethingPlaying = ActivePlaybackController != null && (ActivePlaybackController.IsPlaying || ActivePlaybackController.IsPaused);

                // switch if single selection and item equal to currently playing one.
                if ((viewModelBaseInternal.PlayToContentType == "ContentType.Music" && IsActivePlayer))
                {
                    ISelectionProvider selectionProvider = viewModelBaseInternal as ISelectionProvider;
                    // Only a single selection is compared with the playing item; with several
                    // items selected the flag stays false.
                    if (selectionProvider != null && selectionProvider.IsSingleSelection)
                    {
                        IUIMediaItem mediaItem = selectionProvider.SelectedItems.OfType<IUIMediaItem>().FirstOrDefault();
                        IUIMediaItem playingMediaItem = playingView.GetPlaybackController().CurrentItem;


                        // If the selection holds no IUIMediaItem, mediaItem is null and the flag
                        // stays false.
                        if (mediaItem != null && mediaItem.Equals(playingMediaItem))
                        {
                            IsSingleSelectedItemEqualToCurrentlyPlaying = true;
                        }
                    }
                }
            }

            if (MainView == null)
            {
                // Fallback when neither the context nor its MainView supplied a MainViewModel: the
                // shared instance from the composition container.
                MainView = CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
            }

            CurrentViewModel = MainView.CurrentViewModel;

            // IsSubclassOf is strict, so only types derived from ImageEditViewModelBase count, not
            // that type itself.
            IsCalledFromImageEditViewModel = CurrentViewModel.GetType().IsSubclassOf(typeof(ImageEditViewModelBase));
        }

        #region: Context

        internal bool IsChangeOfDeviceWanted { get; private set; }

        internal bool IsCalledFromSidebar { get; private set; }

        internal bool IsCalledFromRestoreViewButton { get; private set; }

        internal bool IsCalledFromImageEditViewModel { get; private set; }

        internal bool IsActivePlayer { get; private set; }

        internal bool IsPurePlayingView { get; private set; }

        internal bool IsSomethingPlaying { get; private set; }

        internal bool IsSingleSelectedItemEqualToCurrentlyPlaying { get; private set; }

        internal MainViewModel MainView { get; private set; }

        internal MainViewModelBase CurrentViewModel { get; private set; }

        internal PlaybackController ActivePlaybackController { get; private set; }
        #endregion

        #region: Decisions

        /// <summary>
        /// Starts from IsChangeOfDeviceWanted, so it is false whenever the device stays the same.
        /// On a device change it is still false for the active pure playing view, for a single
        /// selection equal to the playing item, or for a call from the restore-view button.
        /// Example: switching device from a browsing view with two items selected gives true.
        /// </summary>
        internal bool ShallStop
        {
            get
            {
                bool retVal = IsChangeOfDeviceWanted;

                if (retVal)
                {
                    if (IsPurePlayingView && IsActivePlayer)
                    {
                        retVal = false;
                    }
                    else if (IsSingleSelectedItemEqualToCurrentlyPlaying)
                    {
                        retVal = false;
                    }
                    else if (IsCalledFromRestoreViewButton)
                    {
                        retVal = false;
                    }
                }

                return retVal;
            }
        }

        #endregion
    }
}
