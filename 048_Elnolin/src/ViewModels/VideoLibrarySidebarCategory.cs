/*
 * Video sidebar category that switches between a library mode and a folder mode. Setting
 * IsLibraryMode shows the items flagged as library items and hides the others, or the reverse. It
 * then asks the shared SidebarViewModel to restore the selection remembered for that mode, falling
 * back to the video library view or to VideoWatchedFoldersSidebarItem. The two commands run only
 * that selection restore and do not change the mode.
 */
using System.ComponentModel.Composition;
using System.Linq;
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
    /// Container sidebar category for both video library modes, watched folders and albums.
    /// </summary>
    [Export]
    [Export(ContractName, typeof(SidebarCategory))]
    [ExportSidebarItem("Sidebar.Library", 4130)]
    public class VideoLibrarySidebarCategory : ImageVideoLibrarySidebarCategory
    {
        /// <summary>
        /// The category is also exported as a SidebarCategory under this contract name, so it can
        /// be imported by name as well as by type.
        /// </summary>
        public const string ContractName = "Core.VideoLibrarySidebarCategory";

        // Indicates whether we are currently in library mode.
        private bool isLibraryMode = true;

        public VideoLibrarySidebarCategory()
            : base("SidebarCategory.Video", Strings.IDS_MY_VIDEOS)
        {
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

                    // Visibility follows each item's IsLibraryItem flag. Switching to false hides
                    // library items and shows items whose flag is false, such as
                    // VideoWatchedFoldersSidebarItem; switching back reverses it.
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
                    // category. If that returns false, it selects the video library view through
                    // MainViewModel.
                    if (isLibraryMode)
                    {
                        if (!sidebarViewModel.Value.SetPreviousSelectedItem(this))
                        {
                            var mainViewModel = Sdk.CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
                            if (mainViewModel != null)
                            {
                                mainViewModel.TrySelectView(MainViewModeIds.VideoLibrary);
                            }
                        }
                    }
                    else
                    {
                        // Folder mode restores the remembered folder item. If none is restored, it
                        // selects the first VideoWatchedFoldersSidebarItem in Items, or does
                        // nothing if there is none.
                        if (!sidebarViewModel.Value.SetPreviousSelectedFolderItem(this))
                        {
                            var sidebarItem = Items.FirstOrDefault((item) => (item is VideoWatchedFoldersSidebarItem));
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
        /// from the setter, without changing IsLibraryMode or item visibility.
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
                                var mainViewModel = Sdk.CompositionHelper.Default.Container.GetExportedValue<MainViewModel>();
                                if (mainViewModel != null)
                                {
                                    mainViewModel.TrySelectView(MainViewModeIds.VideoLibrary);
                                }
                            }
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Folder counterpart of LibraryModeCommand: it restores the remembered folder item or
        /// selects the watched-folders item, leaving IsLibraryMode unchanged.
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
                                var sidebarItem = Items.FirstOrDefault((item) => (item is VideoWatchedFoldersSidebarItem));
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
