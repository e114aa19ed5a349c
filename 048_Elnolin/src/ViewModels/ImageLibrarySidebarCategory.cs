/*
 * Photo sidebar category that switches between a library mode and a folder mode. Setting
 * IsLibraryMode shows the items flagged as library items and hides the others, or the reverse. It
 * then asks the shared SidebarViewModel to restore the selection remembered for that mode, falling
 * back to the image library view or to the watched-folders item. The two commands run the same
 * selection restore without changing the mode. The constructor may also show a folder tip, whose
 * flag is cleared when the main window closes or the balloon is closed.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.legacydef;
using Elnolin.Sdk.Resources;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Interfaces;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Container sidebar category for both image library modes, watched folders and albums.
    /// </summary>
    [Export]
    [Export(ContractName, typeof(SidebarCategory))]
    [ExportSidebarItem("Sidebar.Library", 4130)]
    public class ImageLibrarySidebarCategory : ImageVideoLibrarySidebarCategory
    {
        /// <summary>
        /// The category is also exported as a SidebarCategory under this contract name, so it can
        /// be imported by name as well as by type.
        /// </summary>
        public const string ContractName = "Core.ImageLibrarySidebarCategory";

        // Indicates whether we are currently in library mode.
        private bool isLibraryMode = true;

        /// <summary>
        /// Creates a new instance of <see cref="ImageLibrarySidebarCategory"/>
        /// </summary>
        public ImageLibrarySidebarCategory()
            : base("SidebarCategory.Photo", Strings.IDS_MY_PHOTOS)
        {
            // The tip is set up only while the inherited flag is set. Subscribing to the Closed
            // event requires App.Current.MainWindow to exist when this category is constructed.
            if (IsShowBalloonForFolder)
            {
                IsTipVisible = true;
                TipContent = Strings.IDS_NEW_FEATURE_FOLDER_MESSAGE;
                BalloonVerticalOffset = -30;
                App.Current.MainWindow.Closed += MainWindow_Closed;
            }
        }

        /// <summary>
        /// Clears the flag when the main window closes, so a later construction skips the tip while
        /// the flag stays false.
        /// </summary>
        private void MainWindow_Closed(object sender, EventArgs e)
        {
            IsShowBalloonForFolder = false;
        }

        public override bool IsBalloonWindowClosed
        {
            get
            {
                return base.IsBalloonWindowClosed;
            }
            set
            {
                // Only a real change writes the base value and raises the notification, so setting
                // the same value twice does nothing.
                if (base.IsBalloonWindowClosed != value)
                {
                    base.IsBalloonWindowClosed = value;
                    ReportPropertyChanged("IsBalloonWindowClosed");

                    // Closing the balloon (true) clears the same flag the constructor checks.
                    // Setting false leaves that flag as it is.
                    if (value)
                    {
                        IsShowBalloonForFolder = false;
                    }
                }
            }
        }

        #region IThumbnailCategory overrides

        public override bool IsLibraryMode
        {
            get
            {
                return isLibraryMode;
            }
            set
            {
                // The change guard stops repeated sets from re-running the visibility and
                // selection steps below.
                if (isLibraryMode != value)
                {
                    isLibraryMode = value;
                    ReportPropertyChanged("IsLibraryMode");

                    // Visibility follows each item's IsLibraryItem flag. With the mode true,
                    // library items show and items whose flag is false, such as
                    // ImageWatchedFoldersSidebarItem, hide; with the mode false it is the reverse.
                    foreach (var item in Items)
                    {
                        if (item.IsLibraryItem)
                        {
                            item.IsVisible = isLibraryMode;
                        }
                        else
                        {
                            item.IsVisible = !isLibraryMode;
                        }
                    }

                    var sidebarViewModel = Sdk.CompositionHelper.Default.Container.GetExport<SidebarViewModel>();

                    // Library mode first asks the sidebar to reselect the item remembered for this
                    // category. If that returns false, it selects the image library view through
                    // MainViewModel instead.
                    if (isLibraryMode)
                    {
                        if (!sidebarViewModel.Value.SetPreviousSelectedItem(this))
                        {
                            // Otherwise we are switching the library mode for the first time.
                            var mainViewModel = Sdk.CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
                            if (mainViewModel != null)
                            {
                                mainViewModel.TrySelectView(MainViewModeIds.ImageLibrary);
                            }
                        }
                    }
                    else
                    {
                        // Folder mode restores the remembered folder item. If none is restored, it
                        // selects the first ImageWatchedFoldersSidebarItem in Items, and does
                        // nothing if there is none.
                        if (!sidebarViewModel.Value.SetPreviousSelectedFolderItem(this))
                        {
                            var sidebarItem = Items.FirstOrDefault((item) => (item is ImageWatchedFoldersSidebarItem));
                            if (sidebarItem != null)
                            {
                                sidebarItem.IsSelected = true;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Each read returns a new command. Executing it repeats the library-mode selection restore
        /// from the setter above, but it changes neither IsLibraryMode nor item visibility.
        /// </summary>
        public ICommand LibraryModeCommand
        {
            get
            {
                return new GenericCommand()
                {
                    ExecuteCallback = (a) =>
                    {
                        var sidebarViewModelExport = Sdk.CompositionHelper.Default.Container.GetExport<SidebarViewModel>();
                        if (sidebarViewModelExport != null)
                        {
                            if (!sidebarViewModelExport.Value.SetPreviousSelectedItem(this))
                            {
                                // Otherwise we are switching the library mode for the first time.
                                var mainViewModel = Sdk.CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
                                if (mainViewModel != null)
                                {
                                    mainViewModel.TrySelectView(MainViewModeIds.ImageLibrary);
                                }
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Folder counterpart of LibraryModeCommand: it restores the remembered folder item or
        /// selects the watched-folders item, again without touching IsLibraryMode.
        /// </summary>
        public ICommand FolderModeCommand
        {
            get
            {
                return new GenericCommand()
                {
                    ExecuteCallback = (a) =>
                    {
                        var sidebarViewModelExport = Sdk.CompositionHelper.Default.Container.GetExport<SidebarViewModel>();
                        if (sidebarViewModelExport != null)
                        {
                            if (!sidebarViewModelExport.Value.SetPreviousSelectedFolderItem(this))
                            {
                                var sidebarItem = Items.FirstOrDefault((item) => (item is ImageWatchedFoldersSidebarItem));
                                if (sidebarItem != null)
                                {
                                    sidebarItem.IsSelected = true;
                                }
                            }
                        }
                    }
                };
            }
        }
    }
}
