/*
 * Defines the main window's contract: view selection by view mode string, option dialogs, the
 * current view models and player status, and a set of create, share and edit commands. It also
 * covers thumbnail sizing, drag-and-drop handling, the stream server state and assorted options.
 * Callers switch views through the TrySelect methods, which return a bool, and listen to
 * ViewModeChanged and AutoThumbnailSizeChanged for updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Ellemex.Framework.SmmContracts;
using Elnolin.Sdk.Interfaces;

namespace Elnolin.Sdk.ViewModels
{
    public interface IMainViewModel
    {
        #region Views ViewModels

        /// <summary>
        /// Gets the view mode.
        /// </summary>
        /// <value>The view mode.</value>
        string ViewMode { get; }

        bool TrySelectView(string viewMode);
        
        bool TrySelectOverview(string viewMode);

        /// <summary>
        /// This overload passes an itemContext object along with the view mode; the other overload
        /// takes the view mode alone.
        /// </summary>
        bool TrySelectView(string viewMode, object itemContext);

        ICommand OpenOptionsDialogCommand { get; }
        /// <summary>
        /// OpenOptionDialog comes in two forms: with no argument, and with a Type that names the
        /// tab to show.
        /// </summary>
        void OpenOptionDialog();

        void OpenAddFolderToLibrary();

        void OpenOptionDialog(Type tab);

        MainViewStatus ActivePlayerContext { get; }

        MainViewModelBase CurrentViewModel { get; }
        
        MainViewModelBase CurrentContentViewModel { get; }

        IItemInfoSupportingViewModel CurrentItemInfoSupportingViewModel { get; }

        bool IsInFullScreenPlayback { get; }

        bool IsVideoBrowsingAndPlaybackSupported { get; }

        bool IsShowDemoWizard { get; set; }

        #endregion

        #region Commands

        ICommand CreateSlideshowCommand { get; }

        ICommand CreateImageAlbumCommand { get; }

        ICommand CreateVideoAlbumCommand { get; }

        ICommand CreateMovieAlbumCommand { get; }

        ICommand CreateTVShowAlbumCommand { get; }

        ICommand PublishCommand { get; }
        ICommand UploadCommand { get; }

        ICommand EditImageCommand { get; }

        ICommand ChangeDateAndTimeCommand { get; }

        ICommand OpenFileDialogCommand { get; }

        ICommand GoToAppStoreCommand { get; }

        /// <summary>
        /// Creates print product
        /// </summary>
        ICommand CreatePrintItemCommand { get; }

        /// <summary>
        /// Performs action to send media item to EllemexAI
        /// </summary>
        ICommand SendToEllemexAICommand { get; }

        #endregion

        #region ThumbnailSize

        /// <summary>
        /// Gets or sets the size of the thumbnail.
        /// </summary>
        int ThumbnailSize { get; set; }

        ThumbnailSize AutoThumbnailSize { get; }
        event EventHandler<EventArgs> AutoThumbnailSizeChanged;

        #endregion

        #region Drag-And-Drop

        event EventHandler ViewModeChanged;

        /// <summary>
        /// The handler receives CancelEventArgs, so it can set Cancel.
        /// </summary>
        event EventHandler<CancelEventArgs> ClosingWithAutoRun;

        /// <summary>
        /// CanDrop takes the insertion index and returns an int rather than a bool.
        /// CanDropToTargetItem, by contrast, receives a further int data argument.
        /// </summary>
        int CanDrop(DragEventArgs e, int insertionIndex);

        /// <summary>
        /// Drop receives both the insertion index and the target item under the pointer.
        /// </summary>
        void Drop(DragEventArgs e, int insertionIndex, object targetItem);

        bool CanDropToTargetItem(DragEventArgs e, object targetItem, int data);

        void ProcessDragDrop(IList<string> arguments, IEnumerable<string> paths);

        #endregion

        #region Others

        bool HasStartPage { get; }

        void RegisterNonDropTargetViewMode(string viewMode);

        bool IsOpenInWindowsExplorerVisible { get; set; }

        int ShowWindowsExplorerCount { get; }

        int OpenWindowsExplorerCount { get; }

        void SetAppStoreCategory(SidebarItem item);

        /// <summary>
        /// Takes enable and auto-run flags and returns a bool. The current state is read through
        /// GetSystemStreamServerState, which is a property despite its Get prefix.
        /// </summary>
        bool SetStreamServerState(bool isEnable, bool isAutoRun);

        bool GetSystemStreamServerState { get; }

        void ImportMusicPlaylist(IList<string> playlists);
        #endregion
    }
}
