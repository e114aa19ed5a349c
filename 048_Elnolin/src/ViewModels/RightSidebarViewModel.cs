/*
 * Drives a right-hand sidebar with four tabs: media info, tag manager, places and TV shows. It
 * tracks which tab is selected, which tabs are visible and whether the sidebar is open. Setup runs
 * once the media library upgrade is reported finished. It then watches the main view's content
 * view mode and item-info state through property bindings and re-derives tab visibility from the
 * current content type. Every change to the selected tab or the open state is followed by change
 * notifications for the four computed "selected" flags. The open state and panel width are saved
 * to application settings, and newly opened tabs are reported to LiveGuideHelper.
 */
using Ellemex.Library;
using Elnolin.Helper;
using Elnolin.Properties;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;
using Elnolin.Sdk.Helper;
using Elnolin.Sdk.Helper.MediaLibraryBrowsing;
using Elnolin.Sdk.Helper.Mvvm;
using Elnolin.Sdk.ViewModels;
using Elnolin.Services;
using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Windows;
using System.Windows.Data;
using LevelOne = Elnolin.Sdk.Helper.MediaLibraryBrowsing.LevelOne;
using LevelThree = Elnolin.Sdk.Helper.MediaLibraryBrowsing.LevelThree;
using LevelTwo = Elnolin.Sdk.Helper.MediaLibraryBrowsing.LevelTwo;
using LicenseHelper = Elnolin.Sdk.Helper.LicenseHelper;
using ContentType = Elnolin.Sdk.ViewModels.ContentTypeIdentifier;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Exported through MEF both as itself and as IRightSidebarViewModel. IsViewMediaInfoVisible
    /// and IsSidebarOpened are WPF dependency properties, so their change callbacks run only when
    /// the stored value really changes.
    /// </summary>
    [Export, Export(typeof(IRightSidebarViewModel))]
    [ExportViewModel(RightSidebarViewModel.ContractName)]
    public sealed class RightSidebarViewModel : ViewModelBase, IRightSidebarViewModel, IDisposable
    {
        public const string ContractName = "Core.RightSidebarViewModel";

        bool isClosed;
        /// <summary>
        /// The media info view model is resolved from the container the first time Value is read.
        /// Initialize reads it at its end, so it is created by then.
        /// </summary>
        Lazy<MediaInfoViewModel> lazyMediaInfoViewModel = CompositionHelper.Default.Container.GetExport<MediaInfoViewModel>();

        public RightSidebarViewModel()
        {
            // Setup needs an upgraded media library, so it either runs now or is deferred until
            // the upgrade-finished event.
            if (MainViewModel.IsMediaLibraryUpgraded)
            {
                Initialize();
            }
            else
            {
                MainViewModel.MediaLibraryUpgradeFinished += MainViewModel_MediaLibraryUpgradeFinished;
            }
        }

        private void MainViewModel_MediaLibraryUpgradeFinished(object sender, EventArgs e)
        {
            // Unsubscribes before initializing, so a second raise of the event cannot run
            // Initialize again.
            MainViewModel.MediaLibraryUpgradeFinished -= MainViewModel_MediaLibraryUpgradeFinished;
            Initialize();
        }

        private void Initialize()
        {
            // Prefers the nested ContentViewModel when one exists, so the content type comes from
            // the inner view.
            var currentViewModel = MainView.CurrentViewModel;

            if (MainView.CurrentViewModel?.ContentViewModel != null)
                currentViewModel = MainView.CurrentViewModel.ContentViewModel;

            // placesViewModel stays null until this point. Methods that call ShowSelectedItemsMark
            // depend on Initialize having run.
            placesViewModel = CompositionHelper.Default.Container.GetExportedValue<ImagePlacesViewModel>();

            if (currentViewModel != null && 
                (currentViewModel.CurrentContentType == ContentType.Image || currentViewModel.CurrentContentType == ContentType.Video))
            {
                IsTagManagerTabVisible = IsPlacesTabVisible = true;
            }
            else if (currentViewModel != null && (currentViewModel.CurrentContentType == ContentType.Movie || currentViewModel.CurrentContentType == ContentType.TVShow))
            {
                // Movies and TV shows use the TV shows tab in place of the tag manager. The places
                // tab is left at its default of false.
                IsTagManagerTabVisible = false;
                IsTVShowsTabVisible = true;
            }
            else
            {
                // For other content types only media info applies, so the sidebar is moved to that
                // tab.
                selectedTab = TabType.MediaInfo;

                IsTagManagerTabVisible = IsPlacesTabVisible = false;
            }

            // The path is "CurrentViewModel.ContentViewMode" on MainView, so the handler fires
            // whenever the current view or its view mode changes.
            currentViewMode = new PropertyBinding<string>(MainView, nameof(MainViewModel.CurrentViewModel)+"."+ nameof(MainViewModel.ContentViewMode));
            currentViewMode.ValueChanged += bindingCurrentViewMode_ValueChanged;

            // Tracks whether the current item-info view model allows item info. Its handler closes
            // the sidebar when that turns false.
            IsViewMediaInfoEnabled = new PropertyBinding<bool>(
                MainView,
                nameof(MainViewModel.CurrentItemInfoSupportingViewModel) + "." +
                nameof(IItemInfoSupportingViewModel.IsItemInfoEnabled));

            IsViewMediaInfoEnabled.ValueChanged += IsViewMediaInfoEnabled_ValueChanged;

            // Binds IsViewMediaInfoVisible two-way to the current item-info view model's
            // IsItemInfoVisible. Changes on either side then reach ShowHideMediaInfoTab through
            // the dependency property callback.
            BindingOperations.SetBinding(
                this,
                IsViewMediaInfoVisibleProperty,
                new Binding(
                    nameof(MainViewModel.CurrentItemInfoSupportingViewModel) + "." +
                    nameof(IItemInfoSupportingViewModel.IsItemInfoVisible))
                {
                    Source = MainView,
                    Mode = BindingMode.TwoWay
                });

            // The setting is stored as 1 for opened and -1 for closed (see
            // IsSidebarOpened_Changed). Any positive value counts as opened.
            IsSidebarOpened = Settings.Default.IsMediaInfoPanelOpened > 0;
            // Runs after the binding is in place, so the restored open state goes through the
            // two-way binding to the item-info view model.
            IsViewMediaInfoVisible = IsSidebarOpened;

            // Bindings are released on application exit. The closing flag stops late open/close
            // changes from being written to settings during shutdown.
            Application.Current.Exit += Application_Exit;
            Application.Current.MainWindow.Closing += MainWindow_Closing;
            lazyMediaInfoViewModel.Value.IsItemChanging = false;
        }

        /// <summary>
        /// Each binding is disposed and then set to null, so calling Dispose again does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.IsViewMediaInfoEnabled != null)
            {
                this.IsViewMediaInfoEnabled.Dispose();
                this.IsViewMediaInfoEnabled = null;
            }
            if (this.currentViewMode != null)
            {
                this.currentViewMode.Dispose();
                this.currentViewMode = null;
            }
        }

        void Application_Exit(object sender, ExitEventArgs e)
        {
            this.Dispose();
        }

        void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            // Once set, IsSidebarOpened_Changed no longer saves the open state.
            isClosed = true;
        }

        /// <summary>
        /// Re-derives which tabs are visible whenever the content view mode changes. If the
        /// selected tab is about to be hidden while the sidebar is open, it falls back to
        /// MediaInfo.
        /// </summary>
        void bindingCurrentViewMode_ValueChanged(object sender, PropertyChangedEventArgs<string> e)
        {
            var currentViewModel = MainView.CurrentViewModel;

            if (currentViewModel != null)
            {
                if (currentViewModel.ContentViewModel != null)
                    currentViewModel = MainView.CurrentViewModel.ContentViewModel;

                if (currentViewModel.CurrentContentType == ContentType.Image || currentViewModel.CurrentContentType == ContentType.Video)
                {
                    IsTagManagerTabVisible = true;
                    IsPlacesTabVisible = true;
                    IsTVShowsTabVisible = false;

                    // Switching from movie or TV content to image or video hides the TV shows tab.
                    // A TV shows selection therefore moves to MediaInfo.
                    if (selectedTab == TabType.TVShows && IsSidebarOpened)
                    {
                        // Only the field is changed here; no selection change notification is
                        // raised.
                        selectedTab = TabType.MediaInfo;
                    }
                }
                else if ((currentViewModel.CurrentContentType == ContentType.Movie || currentViewModel.CurrentContentType == ContentType.TVShow))
                {
                    IsTagManagerTabVisible = false;
                    IsTVShowsTabVisible = true;
                    IsPlacesTabVisible = false;

                    if (selectedTab == TabType.Places && IsSidebarOpened)
                    {
                        selectedTab = TabType.MediaInfo;
                    }
                }
                else
                {
                    // A real selection is reset to MediaInfo, while Unknown (nothing selected) is
                    // kept as it is.
                    if (selectedTab != TabType.Unknown)
                    {
                        selectedTab = TabType.MediaInfo;
                    }

                    if (IsSidebarOpened)
                    {
                        // Opening MediaInfo before hiding the other tabs keeps an open sidebar on
                        // a visible tab.
                        OpenSelectedTab(TabType.MediaInfo); // and show media information tab                        
                    }

                    IsPlacesTabVisible = IsTVShowsTabVisible = IsTagManagerTabVisible = false;
                }

                // Widths of 30 or less are not persisted. For example, 25 is skipped and 320 is
                // saved.
                if (InfoPanelWidth > 30)
                {
                    Settings.Default.MediaInfoPanelWidth = InfoPanelWidth;
                    Settings.Default.Save();
                }

                // When the sidebar is open and neither the tag manager nor the places tab is
                // shown, media info is forced visible. This runs ShowHideMediaInfoTab(true) if the
                // value was false.
                if (IsSidebarOpened && !IsTagManagerTabVisible && !IsPlacesTabVisible)
                {
                    IsViewMediaInfoVisible = true;
                }
            }

            // IsTVShow is computed on read, so it is re-announced after every view mode change.
            base.ReportPropertyChanged("IsTVShow");
        }

        void IsViewMediaInfoEnabled_ValueChanged(object sender, PropertyChangedEventArgs<bool> e)
        {
            // When item info becomes unavailable and the sidebar is open, OpenSelectedTab(Unknown)
            // closes the sidebar.
            if (!e.NewValue)
            {
                if (IsSidebarOpened)
                {
                    OpenSelectedTab(TabType.Unknown);
                }
            }
        }

        public MainViewModel MainView
        {
            get
            {
                // Casts the base class's MainView to the concrete MainViewModel; every binding
                // path here is built against that type.
                return (MainViewModel)base.MainView;
            }
        }

        /// <summary>
        /// Only stored here, through SetPanelWidth. It is written to settings in the view mode
        /// handler.
        /// </summary>
        public int InfoPanelWidth
        {
            get;
            set;
        }

        public bool IsViewMediaInfoVisible
        {
            get { return (bool)GetValue(IsViewMediaInfoVisibleProperty); }
            set { SetValue(IsViewMediaInfoVisibleProperty, value); }
        }

        /// <summary>
        /// Defaults to false. The callback turns each change into a show or hide of the media info
        /// tab.
        /// </summary>
        public static readonly DependencyProperty IsViewMediaInfoVisibleProperty =
            DependencyProperty.Register(
                nameof(IsViewMediaInfoVisible),
                typeof(bool),
                typeof(RightSidebarViewModel),
                new UIPropertyMetadata(
                    false,
                    (sender, e) =>
                    {
                        var @this = (RightSidebarViewModel)sender;
                        @this.IsViewMediaInfoVisible_Changed((bool)e.NewValue);
                    }));

        void IsViewMediaInfoVisible_Changed(bool newValue)
        {
            ShowHideMediaInfoTab(newValue);
        }

        public bool IsSidebarOpened
        {
            get { return (bool)GetValue(IsSidebarOpenedProperty); }
            set { SetValue(IsSidebarOpenedProperty, value); }
        }

        /// <summary>
        /// Defaults to false. The callback runs ShowHideSidebar and persists the new state.
        /// </summary>
        public static readonly DependencyProperty IsSidebarOpenedProperty =
            DependencyProperty.Register(
                nameof(IsSidebarOpened),
                typeof(bool),
                typeof(RightSidebarViewModel),
                new UIPropertyMetadata(
                    false,
                    (sender, e) =>
                    {
                        var @this = (RightSidebarViewModel)sender;
                        @this.IsSidebarOpened_Changed((bool)e.NewValue);
                    }));

        void IsSidebarOpened_Changed(bool newValue)
        {
            ShowHideSidebar(newValue);

            // Skipped once the main window is closing, so teardown does not overwrite the saved
            // open state.
            if (!isClosed)
            {
                // Saves 1 or -1, matching the "> 0" test in Initialize.
                Settings.Default.IsMediaInfoPanelOpened = IsSidebarOpened ? 1 : -1;
                Settings.Default.Save();
            }
        }

        public bool IsPlacesTabVisible
        {
            get { return isPlacesTabVisible; }
            set
            {
                // The value is always stored and announced, even when it is unchanged.
                isPlacesTabVisible = value;
                base.ReportPropertyChanged(nameof(IsPlacesTabVisible));
            }
        }

        /// <summary>
        /// Asks the license helper whether the UseLocationExif limitation is at full feature.
        /// </summary>
        public bool CanPlacesTabVisible => LicenseHelper.GetLimitation(Ellemex.License.LicenseLimitationId.UseLocationExif, Ellemex.License.GetLimitation_Flag.HasFullFeature);

        public bool IsTVShowsTabVisible
        {
            get { return isTVShowsTabVisible; }
            set
            {
                isTVShowsTabVisible = value;
                base.ReportPropertyChanged(nameof(IsTVShowsTabVisible));
            }
        }

        public bool CanTVShowsTabVisible => true;

        public bool IsTagManagerTabVisible
        {
            get { return isTagManagerTabVisible; }
            set
            {
                isTagManagerTabVisible = value;
                base.ReportPropertyChanged(nameof(IsTagManagerTabVisible));
            }
        }

        /// <summary>
        /// Always reads true, and the setter ignores assignments. Tests and assignments of this
        /// property therefore never change state.
        /// </summary>
        public bool IsMediaInfoTabVisible
        {
            get { return true; }
            set { }
        }

        public bool IsTVShow
        {
            get
            {
                // Resolves the main view model from the container on every read. It is true only
                // when the current view implements ITVShowBrowsingViewModel.
                var mainViewModel = CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>();

                if (mainViewModel != null && mainViewModel.CurrentViewModel is ITVShowBrowsingViewModel)
                {
                    return true;
                }

                return false;
            }
        }

        void ShowHideSidebar(bool newValue)
        {
            // Acts only when none of media info, tag manager or places is visible. On opening, it
            // selects MediaInfo and refreshes the item information.
            if (IsMediaInfoTabVisible == false && IsTagManagerTabVisible == false && IsPlacesTabVisible == false)
            {
                if (newValue)
                {
                    IsMediaInfoTabVisible = true;
                    selectedTab = TabType.MediaInfo;
                    base.ReportPropertyChanged(
                        nameof(IsPlacesTabSelected),
                        nameof(IsTagManagerTabSelected),
                        nameof(IsMediaInfoTabSelected),
                        nameof(IsTVShowsTabSelected));
                    lazyMediaInfoViewModel.Value.UpdateMediaItemInformation();
                }
            }
        }

        /// <summary>
        /// Showing makes MediaInfo the selected tab, opens the sidebar and refreshes item
        /// information. Hiding falls back to TagManager first, then Places, and closes the sidebar
        /// if neither is visible.
        /// </summary>
        void ShowHideMediaInfoTab(bool isShow)
        {
            if (isShow)
            {
                IsMediaInfoTabVisible = true;
                selectedTab = TabType.MediaInfo;
                IsSidebarOpened = true;
                base.ReportPropertyChanged(
                    nameof(IsPlacesTabSelected),
                    nameof(IsTagManagerTabSelected),
                    nameof(IsMediaInfoTabSelected),
                    nameof(IsTVShowsTabSelected));
                lazyMediaInfoViewModel.Value.UpdateMediaItemInformation();
            }
            else
            {
                IsMediaInfoTabVisible = false;
                // Cleared first, so if no fallback tab matches, the selection is left as Unknown
                // when the sidebar closes.
                selectedTab = TabType.Unknown; // Set to unknown
                if (IsTagManagerTabVisible)
                {
                    selectedTab = TabType.TagManager;
                    IsSidebarOpened = true;
                    base.ReportPropertyChanged(
                        nameof(IsPlacesTabSelected),
                        nameof(IsTagManagerTabSelected),
                        nameof(IsMediaInfoTabSelected),
                        nameof(IsTVShowsTabSelected));
                    // Loads the tags into the media info view model so the tag manager shows
                    // current data.
                    lazyMediaInfoViewModel.Value.LoadManagedTags();
                }
                else if (IsPlacesTabVisible)
                {
                    selectedTab = TabType.Places;
                    IsSidebarOpened = true;
                    base.ReportPropertyChanged(
                        nameof(IsPlacesTabSelected),
                        nameof(IsTagManagerTabSelected),
                        nameof(IsMediaInfoTabSelected),
                        nameof(IsTVShowsTabSelected));
                    placesViewModel.ShowSelectedItemsMark();
                }
                else
                {
                    IsSidebarOpened = false;
                }
            }
        }

        /// <summary>
        /// Same pattern as ShowHideMediaInfoTab, but with the fallback order MediaInfo, then
        /// Places.
        /// </summary>
        void ShowHideTagManagerTab(bool isShow)
        {
            if (isShow)
            {
                this.IsTagManagerTabVisible = true;
                selectedTab = TabType.TagManager;
                IsSidebarOpened = true;
                base.ReportPropertyChanged(
                    nameof(IsPlacesTabSelected),
                    nameof(IsTagManagerTabSelected),
                    nameof(IsMediaInfoTabSelected),
                    nameof(IsTVShowsTabSelected));
                lazyMediaInfoViewModel.Value.LoadManagedTags();
            }
            else
            {
                IsTagManagerTabVisible = false;
                selectedTab = TabType.Unknown; // Set to unknown
                if (IsMediaInfoTabVisible)
                {
                    IsMediaInfoTabVisible = true;
                    selectedTab = TabType.MediaInfo;
                    IsSidebarOpened = true;
                    base.ReportPropertyChanged(
                        nameof(IsPlacesTabSelected),
                        nameof(IsTagManagerTabSelected),
                        nameof(IsMediaInfoTabSelected),
                        nameof(IsTVShowsTabSelected));
                    lazyMediaInfoViewModel.Value.UpdateMediaItemInformation();
                }
                else if (IsPlacesTabVisible)
                {
                    selectedTab = TabType.Places;
                    IsSidebarOpened = true;
                    base.ReportPropertyChanged(
                        nameof(IsPlacesTabSelected),
                        nameof(IsTagManagerTabSelected),
                        nameof(IsMediaInfoTabSelected),
                        nameof(IsTVShowsTabSelected));
                    placesViewModel.ShowSelectedItemsMark();
                }
                else
                {
                    IsSidebarOpened = false;
                }
            }

        }

        /// <summary>
        /// Same pattern with the fallback order MediaInfo, then TagManager. Showing Places also
        /// marks the selected items on the places view.
        /// </summary>
        void ShowHidePlacesTab(bool isShow)
        {
            if (isShow)
            {
                IsPlacesTabVisible = true;
                selectedTab = TabType.Places;
                IsSidebarOpened = true;
                base.ReportPropertyChanged(
                    nameof(IsPlacesTabSelected),
                    nameof(IsTagManagerTabSelected),
                    nameof(IsMediaInfoTabSelected),
                    nameof(IsTVShowsTabSelected));
                placesViewModel.ShowSelectedItemsMark();
            }
            else
            {
                IsPlacesTabVisible = false;
                selectedTab = TabType.Unknown; // Set to unknown
                if (IsMediaInfoTabVisible)
                {
                    IsMediaInfoTabVisible = true;
                    selectedTab = TabType.MediaInfo;
                    IsSidebarOpened = true;
                    base.ReportPropertyChanged(
                        nameof(IsPlacesTabSelected),
                        nameof(IsTagManagerTabSelected),
                        nameof(IsMediaInfoTabSelected),
                        nameof(IsTVShowsTabSelected));
                    lazyMediaInfoViewModel.Value.UpdateMediaItemInformation();
                }
                else if (IsTagManagerTabVisible)
                {
                    selectedTab = TabType.TagManager;
                    IsSidebarOpened = true;
                    base.ReportPropertyChanged(
                        nameof(IsPlacesTabSelected),
                        nameof(IsTagManagerTabSelected),
                        nameof(IsMediaInfoTabSelected),
                        nameof(IsTVShowsTabSelected));
                    lazyMediaInfoViewModel.Value.LoadManagedTags();
                }
                else
                {
                    IsSidebarOpened = false;
                }
            }
        }

        /// <summary>
        /// Temporarily hides the tag manager and places tabs and later restores them. Hiding saves
        /// the selected tab and both visibility flags only if one of those tabs was visible. A
        /// second hide before a restore therefore keeps the first saved state.
        /// </summary>
        void ShowHideTabByViews(bool isShow)
        {
            if (!isShow)
            {
                if (IsTagManagerTabVisible || IsPlacesTabVisible)
                {
                    previousSelectedTab = selectedTab;
                    previousTagManagerTabState = IsTagManagerTabVisible;
                    previousPlacesTabState = IsPlacesTabVisible;
                    IsTagManagerTabVisible = false;
                    IsPlacesTabVisible = false;

                    // With media info hidden, no tab remains, so the sidebar closes. Otherwise
                    // media info becomes the selected tab.
                    if (!IsMediaInfoTabVisible)
                    {
                        IsSidebarOpened = false;
                    }
                    else
                    {
                        selectedTab = TabType.MediaInfo;
                        lazyMediaInfoViewModel.Value.UpdateMediaItemInformation();
                    }

                    base.ReportPropertyChanged(
                        nameof(IsPlacesTabSelected),
                        nameof(IsTagManagerTabSelected),
                        nameof(IsMediaInfoTabSelected),
                        nameof(IsTVShowsTabSelected));
                }
            }
            else
            {
                // Restores only when something was saved. For example, with Places selected and
                // both tabs visible, hiding selects MediaInfo, and showing brings back Places with
                // both tabs visible.
                if (previousSelectedTab != TabType.Unknown)
                {
                    selectedTab = previousSelectedTab;
                    IsTagManagerTabVisible = previousTagManagerTabState;
                    IsPlacesTabVisible = previousPlacesTabState;
                    IsSidebarOpened = true;
                    base.ReportPropertyChanged(
                        nameof(IsPlacesTabSelected),
                        nameof(IsTagManagerTabSelected),
                        nameof(IsMediaInfoTabSelected),
                        nameof(IsTVShowsTabSelected));
                    // Clears the saved state, so each hide is restored at most once.
                    previousSelectedTab = TabType.Unknown;
                    previousTagManagerTabState = false;
                    previousPlacesTabState = false;
                }
            }
        }

        /// <summary>
        /// These four flags are computed, not stored. A tab counts as selected only when the
        /// sidebar is open, the tab is visible and selectedTab matches. Closing the sidebar
        /// therefore makes all four false, and every change must be followed by
        /// ReportPropertyChanged for them.
        /// </summary>
        public bool IsMediaInfoTabSelected => IsSidebarOpened && IsMediaInfoTabVisible && selectedTab == TabType.MediaInfo;

        public bool IsTagManagerTabSelected => IsSidebarOpened && IsTagManagerTabVisible && selectedTab == TabType.TagManager;

        public bool IsPlacesTabSelected =>  IsSidebarOpened && IsPlacesTabVisible && selectedTab == TabType.Places;

        public bool IsTVShowsTabSelected => IsSidebarOpened && IsTVShowsTabVisible && selectedTab == TabType.TVShows;

        public void SelectMediaInfoTab()
        {
            selectedTab = TabType.MediaInfo;
            IsMediaInfoTabVisible = true;
            // Opening the sidebar runs ShowHideSidebar and persists the open state.
            if (!IsSidebarOpened)
            {
                IsSidebarOpened = true;
            }

            // If media info was hidden, setting it visible goes through ShowHideMediaInfoTab,
            // which refreshes the item. If it was already visible, the media info view model's
            // RunAction is called instead.
            if (!IsViewMediaInfoVisible)
            {
                IsViewMediaInfoVisible = true;
            }
            else
            {
                lazyMediaInfoViewModel.Value.RunAction();
            }

            base.ReportPropertyChanged(
                nameof(IsPlacesTabSelected),
                nameof(IsTagManagerTabSelected),
                nameof(IsMediaInfoTabSelected),
                nameof(IsTVShowsTabSelected));
        }

        public void SelectTagManagerTab()
        {
            // The previous selection is kept so that tags are reloaded only when switching to the
            // tag manager from another tab.
            TabType prevSelected = selectedTab;
            selectedTab = TabType.TagManager;
            IsTagManagerTabVisible = true;
            if (!IsSidebarOpened)
            {
                IsSidebarOpened = true;
            }

            if (prevSelected != TabType.TagManager)
            {
                lazyMediaInfoViewModel.Value.LoadManagedTags();
            }
            base.ReportPropertyChanged(
                nameof(IsPlacesTabSelected),
                nameof(IsTagManagerTabSelected),
                nameof(IsMediaInfoTabSelected),
                nameof(IsTVShowsTabSelected));
        }

        public void SelectPlacesTab()
        {
            selectedTab = TabType.Places;
            IsPlacesTabVisible = true;
            if (!IsSidebarOpened)
            {
                IsSidebarOpened = true;
            }
            base.ReportPropertyChanged(
                nameof(IsPlacesTabSelected),
                nameof(IsTagManagerTabSelected),
                nameof(IsMediaInfoTabSelected),
                nameof(IsTVShowsTabSelected)); 
            // Marks the currently selected items on the places view after the tab is shown.
            placesViewModel.ShowSelectedItemsMark();
        }

        /// <summary>
        /// Only records the width. It is saved later, in the view mode handler, when it exceeds 30.
        /// </summary>
        public void SetPanelWidth(int width)
        {
            InfoPanelWidth = width;
        }

        private bool isPlacesTabVisible;
        private bool isTVShowsTabVisible;
        private bool isTagManagerTabVisible;

        /// <summary>
        /// Set in Initialize from the container's ImagePlacesViewModel export.
        /// </summary>
        private ImageVideoPlacesViewModel placesViewModel;
        /// <summary>
        /// The tab the sidebar shows when open. Unknown means no tab is selected.
        /// </summary>
        private TabType selectedTab;
        
        /// <summary>
        /// Disposed and set to null in Dispose.
        /// </summary>
        PropertyBinding<bool> IsViewMediaInfoEnabled;
        PropertyBinding<string> currentViewMode;

        /// <summary>
        /// Saved by ShowHideTabByViews when it hides tabs. previousSelectedTab being Unknown means
        /// nothing is waiting to be restored.
        /// </summary>
        private bool previousTagManagerTabState = false;
        private bool previousPlacesTabState = false;
        private TabType previousSelectedTab = TabType.Unknown;

        /// <summary>
        /// Opens the given tab and reports it to LiveGuideHelper. TabType.Unknown acts as a toggle:
        /// it closes an open sidebar, and otherwise reopens the last selected tab, or MediaInfo if
        /// nothing was selected.
        /// </summary>
        public void OpenSelectedTab(TabType tab)
        {
            // Both flags are computed from the arguments and state before anything changes. Later
            // updates to selectedTab and IsSidebarOpened do not affect the reporting decision.
            bool openingCollapsedSidebar = !IsSidebarOpened && tab == TabType.MediaInfo;
            bool sidebarAlreadyOpened = (tab != TabType.Unknown && tab == selectedTab);

            if (tab == TabType.Unknown)
            {
                if (IsSidebarOpened)
                {
                    IsSidebarOpened = false;
                    base.ReportPropertyChanged(
                        nameof(IsPlacesTabSelected),
                        nameof(IsTagManagerTabSelected),
                        nameof(IsMediaInfoTabSelected),
                        nameof(IsTVShowsTabSelected));
                    // Closing returns early, so no tab is opened and nothing is reported.
                    return;
                }

                // Reopening a closed sidebar with Unknown uses the remembered tab. For example,
                // with TagManager remembered, the tag manager opens, and because both flags were
                // false it is reported as RightSidebar_Tags.
                tab = selectedTab;


                if (tab == TabType.Unknown)
                    tab = TabType.MediaInfo;
            }

            selectedTab = tab;

            // BrowsingAll marks that no tab branch matched; in that case nothing is reported.
            LevelThree thirdLevel= Elnolin.Sdk.Helper.MediaLibraryBrowsing.LevelThree.BrowsingAll;

            if (tab == TabType.MediaInfo)
            {
                IsMediaInfoTabVisible = true;
                IsSidebarOpened = true;
                base.ReportPropertyChanged(
                    nameof(IsPlacesTabSelected),
                    nameof(IsTagManagerTabSelected),
                    nameof(IsMediaInfoTabSelected),
                    nameof(IsTVShowsTabSelected));
                // Refreshes the media item information when the media info tab opens.
                lazyMediaInfoViewModel.Value.UpdateMediaItemInformation();
                thirdLevel = Elnolin.Sdk.Helper.MediaLibraryBrowsing.LevelThree.RightSidebar_MediaInfo;
            }
            else if (tab == TabType.TagManager)
            {
                IsTagManagerTabVisible = true;
                IsSidebarOpened = true;
                base.ReportPropertyChanged(
                    nameof(IsPlacesTabSelected),
                    nameof(IsTagManagerTabSelected),
                    nameof(IsMediaInfoTabSelected),
                    nameof(IsTVShowsTabSelected));
                lazyMediaInfoViewModel.Value.LoadManagedTags();
                thirdLevel = Elnolin.Sdk.Helper.MediaLibraryBrowsing.LevelThree.RightSidebar_Tags;
            }
            else if (tab == TabType.Places)
            {
                IsPlacesTabVisible = true;
                IsSidebarOpened = true;
                base.ReportPropertyChanged(
                    nameof(IsPlacesTabSelected),
                    nameof(IsTagManagerTabSelected),
                    nameof(IsMediaInfoTabSelected),
                    nameof(IsTVShowsTabSelected));
                placesViewModel.ShowSelectedItemsMark();
                thirdLevel = Elnolin.Sdk.Helper.MediaLibraryBrowsing.LevelThree.RightSidebar_Location;
            }
            else if (tab == TabType.TVShows)
            {
                IsTVShowsTabVisible = true;
                IsSidebarOpened = true;
                base.ReportPropertyChanged(
                    nameof(IsPlacesTabSelected),
                    nameof(IsTagManagerTabSelected),
                    nameof(IsMediaInfoTabSelected),
                    nameof(IsTVShowsTabSelected));
                // The TV shows branch also asks the places view to mark the selected items.
                placesViewModel.ShowSelectedItemsMark();
                thirdLevel = Elnolin.Sdk.Helper.MediaLibraryBrowsing.LevelThree.RightSidebar_TVShows;
            }
            else
                Trace.Assert(true, "Error tab:" + tab.ToString());

            // Reports only a tab that differs from the previous selection, or media info opened
            // from a collapsed sidebar. For example, with the sidebar closed and MediaInfo
            // selected, OpenSelectedTab(MediaInfo) is reported. With the sidebar open on
            // MediaInfo, the same call is not.
            if ((thirdLevel != Elnolin.Sdk.Helper.MediaLibraryBrowsing.LevelThree.BrowsingAll) && ((sidebarAlreadyOpened == false) || openingCollapsedSidebar))
                LiveGuideHelper.Instance.Select((int)LevelOne.PlaybackWindow, (int)LevelTwo.RightSidebar, (int)thirdLevel, 0, (int)Sdk.Helper.LiveGuideHelper.GetContextScreen());
        }
    }
}
