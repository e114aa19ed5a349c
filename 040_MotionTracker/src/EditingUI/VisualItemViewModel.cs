using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.ComponentModel;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Assets;
using SelleVan.Utilities.UndoRedo;
using SelleVan.Movie.Interface;
using SelleVan.Assets.Interface;
using MotionTracker.EditingView;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Define view model entity for timeline view track item.
    /// It's the adapter between timeline view and timeline model visual item class.
    /// </summary>
    public class VisualItemViewModel : TreeViewItemViewModel, IMagneticObject<Int64>
    {
        /// <summary>
        /// Define visual item model.
        /// </summary>
        protected VisualItem _model;

        /// <summary>
        /// Define item event helper.
        /// </summary>
        protected ItemEventHelper _itemEventHelper = null;

        /// <summary>
        /// Define visual item view.
        /// </summary>
        protected FrameworkElement _view;

        private Adorner leftSideAdorner = null;
        private Adorner rightSideAdorner = null;

        /// <summary>
        /// Contains all menu items.
        /// </summary>
        protected ObservableCollection<MenuItemSource> _menuActions = null;

        /// <summary>
        /// Boolean flag indicating if current item is locked.
        /// </summary>
        protected bool _isLocked = false;

        /// <summary>
        /// Boolean flag indicating if current item selected.
        /// </summary>
        protected bool _isSelectedContent = false;

        /// <summary>
        /// Boolean flag indicating if current item no set relateds.
        /// </summary>
        private bool _isNoSetRelateds = false;

        /// <summary>
        /// Command for pasting items.
        /// </summary>
        protected DelegateCommand<object> _pasteCommand;

        /// <summary>
        /// Command for setting a clip marker.
        /// </summary>
        protected DelegateCommand<object> _setClipMarkerCommand;

        /// <summary>
        /// Command for going to the previous clip marker.
        /// </summary>
        protected DelegateCommand<object> _previousClipMarkerCommand;

        /// <summary>
        /// Command for going to the next clip marker.
        /// </summary>
        protected DelegateCommand<object> _nextClipMarkerCommand;

        /// <summary>
        /// Command for deleting a clip marker.
        /// </summary>
        protected DelegateCommand<object> _deleteClipMarkerCommand;

        /// <summary>
        /// Command for deleting all clip markers.
        /// </summary>
        protected DelegateCommand<object> _deleteAllClipMarkersCommand;

        /// <summary>
        /// Command for adding content to favorites.
        /// </summary>
        protected DelegateCommand<object> _addToFavoritesCommand;

        /// <summary>
        /// Just for dependency property IsTrimming pointer value
        /// </summary>
        public static readonly DependencyProperty IsTrimmingProperty = DependencyProperty.Register("IsTrimming", typeof(bool),
                                                                                                typeof(VisualItemViewModel),
                                                                                                new UIPropertyMetadata(false));

        /// <summary>
        /// Define is supporting item hovering flag
        /// </summary>
        public static readonly DependencyProperty IsSupportItemHoveringProperty = DependencyProperty.Register("IsSupportItemHovering", typeof(bool),
                                                                                                            typeof(VisualItemViewModel),
                                                                                                            new UIPropertyMetadata(false));

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the RidBlackBars MenuHeader
        /// </summary>
        protected static string ClipMenuStringRidBlackBars =  MotionTracker.MTResources.Strings.EditingUIRidBlackBars;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the RemoveFromThisClipOnly MenuHeader
        /// </summary>
        protected static string ClipMenuRemoveFromThisClipOnly =  MotionTracker.MTResources.Strings.EditingUIRemoveFromThisClipOnly;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the RemoveFromAllClips MenuHeader
        /// </summary>
        protected static string ClipMenuRemoveFromAllClips =  MotionTracker.MTResources.Strings.EditingUIRemoveFromAllClips;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the ApplyToNewlyAddedClips MenuHeader
        /// </summary>
        protected static string ClipMenuApplyToNewlyAddedClips =  MotionTracker.MTResources.Strings.EditingUIApplyToNewlyAddedClips;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the UndoRidBlackBars MenuHeader
        /// </summary>
        protected static string ClipMenuStringUndoRidBlackBars =  MotionTracker.MTResources.Strings.EditingUIUndoRidBlackBars;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the Trim MenuHeader
        /// </summary>
        protected static string ClipMenuStringTrim = MotionTracker.MTResources.Strings.Trim;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the Cut MenuHeader
        /// </summary>
        protected static string ClipMenuStringCut =  MotionTracker.MTResources.Strings.EditingUIClipMenuCut;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the Copy MenuHeader
        /// </summary>
        protected static string ClipMenuStringCopy =  MotionTracker.MTResources.Strings.EditingUIClipMenuCopy;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the Paste MenuHeader
        /// </summary>
        protected static string ClipMenuStringPaste =  MotionTracker.MTResources.Strings.EditingUIClipMenuPaste;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the Delete MenuHeader
        /// </summary>
        protected static string ClipMenuStringDelete =  MotionTracker.MTResources.Strings.EditingUIClipMenuDelete;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the DeleteAndCloseGap MenuHeader
        /// </summary>
        protected static string ClipMenuStringDeleteAndCloseGap =  MotionTracker.MTResources.Strings.EditingUIClipMenuDeleteAndCloseGap;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the Fade MenuHeader
        /// </summary>
        protected static string ClipMenuStringFade =  MotionTracker.MTResources.Strings.EditingUIClipMenuFade;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the FadeIn MenuHeader
        /// </summary>
        protected static string ClipMenuStringFadeIn =  MotionTracker.MTResources.Strings.EditingUIClipMenuFadeIn;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the FadeOut MenuHeader
        /// </summary>
        protected static string ClipMenuStringFadeOut =  MotionTracker.MTResources.Strings.EditingUIClipMenuFadeOut;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the TimeStretch MenuHeader
        /// </summary>
        protected static string ClipMenuStringTimeStretch =  MotionTracker.MTResources.Strings.EditingUIClipMenuTimeStretch;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the Label MenuHeader
        /// </summary>
        protected static string ClipMenuStringLabel =  MotionTracker.MTResources.Strings.EditingUIClipMenuLabel;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the SetDuration MenuHeader
        /// </summary>
        protected static string ClipMenuStringSetDuration =  MotionTracker.MTResources.Strings.EditingUIClipMenuSetDuration;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the SetTransition MenuHeader
        /// </summary>
        protected static string ClipMenuStringSetTransition =  MotionTracker.MTResources.Strings.EditingUIClipMenuSetTransition;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the Detect MenuHeader
        /// </summary>
        protected static string ClipMenuStringDetect =  MotionTracker.MTResources.Strings.EditingUIClipMenuDetect;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the Scene MenuHeader
        /// </summary>
        protected static string ClipMenuStringScene =  MotionTracker.MTResources.Strings.EditingUIClipMenuScene;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the AdSpotter MenuHeader
        /// </summary>
        protected static string ClipMenuStringAdSpotter =  MotionTracker.MTResources.Strings.EditingUIClipMenuAdSpotter;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the MusicGrabber MenuHeader
        /// </summary>
        protected static string ClipMenuStringMusicGrabber =  MotionTracker.MTResources.Strings.EditingUIClipMenuMusicGrabber;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the ShowEffectTrack MenuHeader
        /// </summary>
        protected static string ClipMenuStringShowEffectTrack =  MotionTracker.MTResources.Strings.EditingUIClipMenuShowEffectTracks;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the HideEffectTrack MenuHeader
        /// </summary>
        protected static string ClipMenuStringHideEffectTrack =  MotionTracker.MTResources.Strings.EditingUIClipMenuHideEffectTracks;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the ShowWaveForm MenuHeader
        /// </summary>
        protected static string ClipMenuStringShowWaveForm =  MotionTracker.MTResources.Strings.EditingUIClipMenuShowWaveform;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the HideWaveForm MenuHeader
        /// </summary>
        protected static string ClipMenuStringHideWaveForm =  MotionTracker.MTResources.Strings.EditingUIClipMenuHideWaveform;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the DeleteAllEffects MenuHeader
        /// </summary>
        protected static string ClipMenuStringDeleteAllEffects =  MotionTracker.MTResources.Strings.EditingUIClipMenuDeleteAllEffects;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the BeatDetection MenuHeader
        /// </summary>
        protected static string ClipMenuDetectMenuBeatDetection =  MotionTracker.MTResources.Strings.EditingUIDetectMenuBeatDetection;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the AudioStream MenuHeader
        /// </summary>
        protected static string ClipMenuStringAudioStream =  MotionTracker.MTResources.Strings.EditingUIClipMenuAudioStream;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the Keyframes MenuHeader
        /// </summary>
        protected static string ClipMenuStringKeyframes =  MotionTracker.MTResources.Strings.EditingUIClipMenuKeyframes;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the SetKeyframe MenuHeader
        /// </summary>
        protected static string ClipMenuStringSetKeyframe =  MotionTracker.MTResources.Strings.EditingUIClipMenuSetKeyframe;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the SelectKeyframe MenuHeader
        /// </summary>
        protected static string ClipMenuStringSelectKeyframe =  MotionTracker.MTResources.Strings.EditingUIClipMenuSelectKeyframe;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the SelectAllKeyframes MenuHeader
        /// </summary>
        protected static string ClipMenuStringSelectAllKeyframes =  MotionTracker.MTResources.Strings.EditingUIClipMenuSelectAllKeyframes;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the GoPrevioustKeyframe MenuHeader
        /// </summary>
        protected static string ClipMenuStringGoPrevioustKeyframe =  MotionTracker.MTResources.Strings.EditingUIClipMenuGoPreviousKeyframe;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the GoNextKeyframe MenuHeader
        /// </summary>
        protected static string ClipMenuStringGoNextKeyframe =  MotionTracker.MTResources.Strings.EditingUIClipMenuGoNextKeyframe;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the DeletetKeyframe MenuHeader
        /// </summary>
        protected static string ClipMenuStringDeletetKeyframe =  MotionTracker.MTResources.Strings.EditingUIClipMenuDeleteKeyframe;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the DeleteAllKeyframes MenuHeader
        /// </summary>
        protected static string ClipMenuStringDeleteAllKeyframes =  MotionTracker.MTResources.Strings.EditingUIClipMenuDeleteAllKeyframes;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the ClipMarker MenuHeader
        /// </summary>
        protected static string ClipMenuStringClipMarker =  MotionTracker.MTResources.Strings.EditingUIMenuClipMarker;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the SetMarker MenuHeader
        /// </summary>
        protected static string ClipMenuStringSetMarker =  MotionTracker.MTResources.Strings.EditingUIMenuSetClipMarker;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the PreviousMarker MenuHeader
        /// </summary>
        protected static string ClipMenuStringPreviousMarker =  MotionTracker.MTResources.Strings.EditingUIMenuPreviousClipMarker;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the NextMarker MenuHeader
        /// </summary>
        protected static string ClipMenuStringNextMarker =  MotionTracker.MTResources.Strings.EditingUIMenuNextClipMarker;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the DeleteMarker MenuHeader
        /// </summary>
        protected static string ClipMenuStringDeleteMarker =  MotionTracker.MTResources.Strings.EditingUIMenuDeleteClipMarker;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the DeleteAllMarkers MenuHeader
        /// </summary>
        protected static string ClipMenuStringDeleteAllMarkers =  MotionTracker.MTResources.Strings.EditingUIMenuDeleteAllClipMarker;

        /// <summary>
        /// Defines String Constant picked from the Resource bundle for displaying the AddToFavorite MenuHeader
        /// </summary>
        protected static string ClipMenuStringAddToFavorite =  MotionTracker.MTResources.Strings.EditingUIMenuAddToFavorites;

        /// <summary>
        /// Defines constructor of the class <see cref="VisualItemViewModel"/>.
        /// </summary>
        /// <param name="item" >The visual item data model.</param>
        /// <param name="parent" >The treeview item parent.</param>
        public VisualItemViewModel(VisualItem item, TreeViewItemViewModel parent)
            : base(parent)
        {
            // The model is stored before the handler is hooked up so that any change raised during
            // construction already finds _model set.
            _model = item;
            // This subscription is removed only in Dispose; a view model that is dropped without
            // being disposed stays reachable from the model through this handler.
            item.PropertyChanged += VisuaiItem_PropertyChanged;
            // Timeline and ParentTrack are resolved through the parent chain supplied to the base
            // constructor, so the parent must already be linked when this runs or the helper
            // receives nulls.
            ItemEventHelper = new ItemEventHelper(Timeline, ParentTrack, this);
        }

        /// <summary>
        /// Just for content item menu adding to favorites.
        /// </summary>
        /// <param name="parent">Parent view model.</param>
        public VisualItemViewModel(TreeViewItemViewModel parent)
            : base(parent)
        {
            // This constructor leaves _model null, so any member that reads _model without a null
            // check (Duration, StartTime, Name, History and others) throws on an instance built
            // this way.
            InitContextMenu();
        }

        /// <summary>
        /// Gets undo redo history info instance of the visual item.
        /// </summary>
        public History History
        {
            get
            {
                return _model.UndoHistory;
            }
        }

        /// <summary>
        /// Gets description text of current track item.
        /// </summary>
        /// <remarks>The text will show as tool tip for the track item.</remarks>
        public string Description
        {
            get
            {
                return _model.Description;
            }
            set
            {
                _model.Description = value;
            }
        }

        /// <summary>
        /// Gets or sets indicates if the track is locked for editing.
        /// </summary>
        /// <remarks>If visual item is locked, the editing is not avaliable for the visual item.</remarks>
        public virtual bool IsLocked
        {
            get
            {
                return _isLocked;
            }
            set
            {
                // The flag is stored before the view is touched, so IsLocked already reads true
                // while UnSetSelected runs below.
                _isLocked = value;
                // With no loaded view there is no context menu to hide, so only the flag and the
                // notification change.
                if (_view != null)
                {
                    if (value)
                    {
                        _view.ContextMenu.Visibility = System.Windows.Visibility.Hidden;
                        // Locking drops the selection of this item and, through GetRelatedItems,
                        // of every item grouped with it.
                        UnSetSelected();
                    }
                    else
                    {
                        _view.ContextMenu.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                this.OnPropertyChanged("IsLocked");
            }
        }

        /// <summary>
        /// Gets collection of menu options those will be shown as context menu for the visual item.
        /// </summary>
        public ObservableCollection<MenuItemSource> MenuActions
        {
            get
            {
                // The collection is created lazily here, and OnUnLoaded sets the field back to
                // null, so a fresh collection appears after every reload.
                if (_menuActions == null)
                {
                    _menuActions = new ObservableCollection<MenuItemSource>();
                }
                return _menuActions;
            }
        }

        /// <summary>
        /// Gets indicates current visual item data model.
        /// </summary>
        internal virtual VisualItem DataModel
        {
            get
            {
                return _model;
            }
        }

        /// <summary>
        /// Gets which visual item is targeted to be selected after track item selection.
        /// </summary>
        /// <remarks>Normal visual item this property always returns itself, however transition visual item always return prev or next
        /// visual item target to be selected. And most importantly in any transition visual item selection the transition visual item will
        /// keep unselected.</remarks>
        public virtual VisualItemViewModel SelectItem
        {
            get
            {
                // Subclasses may return a different item; the selection code below adds an item to
                // Timeline.SelectItems only when SelectItem is the item itself.
                return this;
            }
        }

        /// <summary>
        /// Gets or sets the adjusted duration of current visual item.
        /// </summary>
        public virtual Int64 Duration
        {
            get
            {
                return _model.Duration;
            }
            set
            {
                _model.Duration = value;
            }
        }

        public virtual Int64 LeftOffset
        {
            get
            {
                return _model.LeftOffset;
            }
            set
            {
                _model.LeftOffset = value;
            }
        }

        public virtual Int64 RightOffset
        {
            get
            {
                return _model.RightOffset;
            }
            set
            {
                _model.RightOffset = value;
            }
        }

        public double ActualContentHeight
        {
            get
            {
                // This reads _view without a check and must only be used while the item is loaded.
                Grid mainGrid = this._view.FindName("MainGrid") as Grid;
                if (null != mainGrid && null != mainGrid.RowDefinitions && mainGrid.RowDefinitions.Count > 0)
                {
                    // The first grid row holds the content; its height is used instead of the
                    // whole view height.
                    return mainGrid.RowDefinitions[0].ActualHeight;
                }
                return this.ActualHeight;
            }
        }

        public double ActualHeight
        {
            get
            {
                // The result is capped at the track height so that an item drawn taller than its
                // track does not report more than the track shows.
                return Math.Min(_view.ActualHeight, ParentTrack.ActualHeight);
            }
        }

        /// <summary>
        /// Gets or sets indicates if current visual item is selected in UI.
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                // Reports false, rather than throwing, when there is no model.
                return _model != null && _model.IsSelected;
            }
            private set
            {
                // The setter is private, so selection changes only through SetSelectedContent and
                // UnSetSelected; with no model the write is ignored.
                if (_model != null)
                {
                    _model.IsSelected = value;
                }
            }
        }

        /// <summary>
        /// Gets which timeline view model instance this visual item belongs to.
        /// </summary>
        public TimelineViewModel Timeline
        {
            get
            {
                // Returns null when the item is not under a track, for example before it has been
                // attached.
                if (ParentTrack != null)
                {
                    return ParentTrack.Timeline;
                }
                return null;
            }
        }



        /// <summary>
        /// Gets track view model instance the visual item belongs to.
        /// </summary>
        public TrackViewModel ParentTrack
        {
            get
            {
                return this.FindParent<TrackViewModel>();
            }
        }

        /// <summary>
        /// Gets visual item view instance.
        /// </summary>
        public FrameworkElement View
        {
            get
            {
                return _view;
            }
        }




        /// <summary>
        /// Gets thumbnail source data for current visual item.
        /// </summary>
        /// <remarks>All items is using 
        /// <see cref="SelleVan.Assets.Interface.FrameSource"/> for thumbnail preview.</remarks>
        public virtual FrameSource ThumbnailSource
        {
            get
            {
                if (_model != null)
                {
                    return _model.ThumbnailSource;
                }
                return null;
            }
        }

        /// <summary>
        /// Gets or sets current visual item name.
        /// </summary>
        public virtual String Name
        {
            get
            {
                return _model.Name;
            }
            set
            {
                _model.Name = value;
            }
        }

        public override string AutomationId
        {
            get
            {
                // The automation id follows the model name, so renaming an item also changes its
                // automation id.
                return Name;
            }
        }

        /// <summary>
        /// Gets or sets current visual item start time position.
        /// </summary>
        public virtual Int64 StartTime
        {
            get
            {
                return _model.StartTime;
            }
            set
            {
                _model.StartTime = value;
            }
        }


        /// <summary>
        /// Gets current visual item asset type.
        /// </summary>
        public virtual AssetType AssetType
        {
            get
            {
                return _model.AssetType;
            }
        }

        /// <summary>
        /// Gets indicates current <see cref="ItemEventHelper"/> instance.
        /// </summary>
        public ItemEventHelper ItemEventHelper
        {
            get
            {
                return _itemEventHelper;
            }
            set
            {
                _itemEventHelper = value;
                this.OnPropertyChanged("ItemEventHelper");
            }
        }

        /// <summary>
        /// Gets indicates if current visual item could add more clip markers.
        /// </summary>
        public bool IsAddMarkerAvailable
        {
            get
            {
                TimelineViewModel timeline = Timeline;
                // Both ends are inclusive. For example, with StartTime 100 and Duration 50, a
                // marker can be added at any current time from 100 to 150.
                if (timeline != null && timeline.CurrentTime >= StartTime && timeline.CurrentTime <= (StartTime + Duration))
                {
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Gets indicates if current visual item content is selected.
        /// </summary>
        /// <remarks>since all grouped visual items could be selected together in timeline, one visual item could not keep 
        /// selected content status if it's not the visual item the right-mouse button hit on.</remarks>
        public virtual bool IsSelectedContent
        {
            get
            {
                return _isSelectedContent;
            }
            private set
            {
                // Change notification is raised only when the value actually changes, so setting
                // the same value twice sends no duplicate event.
                if (_isSelectedContent != value)
                {
                    _isSelectedContent = value;
                    this.OnPropertyChanged("IsSelectedContent");
                }
            }
        }

        /// <summary>
        /// Gets or sets track item group type.
        /// </summary>
        /// <remarks>Grouping is used to enable a certain effect to be applied to a subset of tracks, and to
        /// group tracks together in order to synchronize effects. By grouping tracks, Grouping can
        /// conveniently handle and control your group of tracks as a group, instead of just individual
        /// tracks. Two types of groups are available.</remarks>
        public ItemGroupType GroupType
        {
            get
            {
                if (_model != null)
                {
                    return _model.GroupType;
                }
                return ItemGroupType.None;
            }
            set
            {
                if (_model != null)
                {
                    _model.GroupType = value;
                    // The black-edge removal is kept only for CommonMask groups; switching to any
                    // other group type clears it.
                    if (value != ItemGroupType.CommonMask && IsRidBlackEdge)
                    {
                        IsRidBlackEdge = false;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the track item group id.
        /// </summary>
        /// <remarks>The items those group types are <see cref="ItemGroupType.File"/> and
        /// <see cref="ItemGroupType.Effect"/> are belonged to the same group according their
        /// group ids. This will not be saved in timeline file.</remarks>
        public System.Guid GroupID
        {
            get
            {
                if (_model != null)
                {
                    return _model.GroupID;
                }
                return System.Guid.Empty;
            }
            set
            {
                if (_model != null)
                {
                    _model.GroupID = value;
                }
            }
        }

        /// <summary>
        /// A value indicating whether the visual item is rid of black edge
        /// </summary>
        /// <remarks>The RidBlackEdge effect is used to rid of the black bar 
        /// outside the video frame</remarks>
        public bool IsRidBlackEdge
        {
            get
            {
                if (_model != null)
                {
                    return _model.IsRidBlackEdge;
                }
                return false;
            }
            set
            {
                if (_model != null)
                {
                    _model.IsRidBlackEdge = value;
                }
            }
        }

        /// <summary>
        /// A value indicating whether the timeline item is a grouped item
        /// </summary>
        public bool IsGrouped
        {
            get
            {
                // Both a group type and a non-empty id are needed; an item with a type but
                // Guid.Empty counts as ungrouped.
                return (GroupType != ItemGroupType.None && GroupID != System.Guid.Empty);
            }
        }

        /// <summary>
        /// Gets a value the video overlay track item can cut
        /// </summary>
        public virtual bool CanCut
        {
            get
            {
                // Grouped items and composite items cannot be cut, rolled or slipped; trimming is
                // blocked only for grouped items.
                if (IsGrouped || _model is CompositeItem)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value the video overlay track item can roll
        /// </summary>
        public virtual bool CanRoll
        {
            get
            {
                if (IsGrouped || _model is CompositeItem)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value the video overlay track item can slip
        /// </summary>
        public virtual bool CanSlip
        {
            get
            {
                if (IsGrouped || _model is CompositeItem)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets a value the video overlay track item can trim
        /// </summary>
        public virtual bool CanTrim
        {
            get
            {
                if (IsGrouped)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets item id of current visual item.
        /// </summary>
        public virtual ItemId ItemID
        {
            get
            {
                return DataModel.ItemID;
            }
        }

        /// <summary>
        /// Gets asset id of current visual item.
        /// </summary>
        public AssetId AssetID
        {
            get
            {
                return DataModel.AssetID;
            }
        }

        /// <summary>
        /// Gets item type of current visual item.
        /// </summary>
        public ItemType ItemType
        {
            get
            {
                return DataModel.ItemType;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user is using Ripple (Shift) or Roll (Control) 
        /// to edit the VideoOverlayTrackItem
        /// </summary>
        public bool IsTrimming
        {
            get
            {
                return (bool)GetValue(VisualItemViewModel.IsTrimmingProperty);
            }
            set
            {
                SetValue(VisualItemViewModel.IsTrimmingProperty, value);
            }
        }

        /// <summary>
        /// Whether supporting the with '_isMouseOver' To make hovering are 
        /// </summary>
        public bool IsSupportItemHovering
        {
            get
            {
                return (bool)GetValue(VisualItemViewModel.IsSupportItemHoveringProperty);
            }
            set
            {
                SetValue(VisualItemViewModel.IsSupportItemHoveringProperty, value);
            }
        }

        /// <summary>
        /// Gets command object for track item load event.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                // A new command object is returned on every read, so a binding that reads this
                // property twice holds two different instances.
                return new DelegateCommand<object>(OnLoaded);
            }
        }

        /// <summary>
        /// Gets command object for track item unload event.
        /// </summary>
        public ICommand UnLoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnUnLoaded);
            }
        }

        public ICommand ISetClipMarkerCommand
        {
            get
            {
                return _setClipMarkerCommand;
            }
        }

        public ICommand IPreviousClipMarkerCommand
        {
            get
            {
                return _previousClipMarkerCommand;
            }
        }

        public ICommand INextClipMarkerCommand
        {
            get
            {
                return _nextClipMarkerCommand;
            }
        }

        public ICommand IDeleteClipMarkerCommand
        {
            get
            {
                return _deleteClipMarkerCommand;
            }
        }

        public ICommand IDeleteAllClipMarkersCommand
        {
            get
            {
                return _deleteAllClipMarkersCommand;
            }
        }

        /// <summary>
        /// Press on timeline
        /// Override to paste styles
        /// </summary>
        public ICommand IPasteItemsCommand
        {
            get
            {
                if (null == _pasteCommand)
                {
                    // Created on first read and cached, so ContextMenu_Opened refreshes its state
                    // only after the menu has read this property.
                    _pasteCommand = new DelegateCommand<object>(param =>
                    {
                        PasteCommandExecute();
                    }, param => CanPasteCommandExecute());
                }
                return _pasteCommand;
            }
        }

        /// <summary>
        /// Add content to a user defined favourite list and store it in the preferences
        /// </summary>
        public ICommand AddToFavoritesCommand
        {
            get
            {
                if (null == _addToFavoritesCommand)
                {
                    _addToFavoritesCommand = new DelegateCommand<object>(param =>
                    {
                        AddToFavorites();
                    }, param => CanAddToFavorites());
                }
                return _addToFavoritesCommand;
            }
        }

        /// <summary>
        /// Dispose current visual item.
        /// </summary>
        /// <param name="disposing" >If to execute dispose in managed resource.</param>
        protected override void Dispose(bool disposing)
        {
            // The item is removed from the timeline selection so that the timeline keeps no
            // reference to an item that has been disposed.
            if (disposing)
            {
                TimelineViewModel timeline = Timeline;
                if (timeline != null && timeline.SelectItems.Contains(this))
                {
                    timeline.SelectItems.Remove(this);
                }

                if (_model != null)
                {
                    // Unsubscribing here releases the model's reference back to this view model.
                    _model.PropertyChanged -= VisuaiItem_PropertyChanged;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Get all the positions where our timeline object could move magnetic.
        /// </summary>
        /// <returns>return all magnetic positions.</returns>
        /// <remarks>Defalt implement, due to the special handle for aduio timeline track item,
        /// subclass those needing more control could be override with custom implement.</remarks>
        public virtual List<Int64> GetMagnetPosList()
        {
            // The default snap points are the two clip edges. For example, a clip with StartTime
            // 200 and Duration 300 snaps at 200 and 500.
            return new List<Int64>() { StartTime, StartTime + Duration };
        }

        /// <summary>
        /// Show magnet indicators to the user.
        /// </summary>
        ///<param name="magnetedPos">Magnetted position of the object, 
        ///-1 means there's no other objects near</param>
        ///<param name="action">timeline magnet action.</param>
        public virtual void ShowMagnetIndicator(Int64 magnetedPos, TimelineMagnetAction action)
        {
            // -1 is the agreed value for nothing nearby to snap to, so no indicator is drawn.
            if (magnetedPos == -1)
            {
                return;
            }

            if (_view != null)
            {
                // Only an exact match with an edge draws a bracket; a position strictly inside the
                // clip draws nothing.
                if (magnetedPos == StartTime)
                {
                    // left side
                    AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(_view);
                    if (adornerLayer != null)
                    {
                        // Any bracket already on this side is removed first, so repeated snaps
                        // never stack more than one adorner per side.
                        if (leftSideAdorner != null)
                        {
                            // remove first the previously created adorner                        
                            adornerLayer.Remove(leftSideAdorner);
                            leftSideAdorner = null;
                        }

                        // Transition items get a half-height bracket instead of a full one.
                        if (this is TransitionItemViewModel)
                        {
                            leftSideAdorner = new LeftHalfBracketAdorner(_view, ActualHeight);
                        }
                        else
                        {
                            leftSideAdorner = new LeftBracketAdorner(_view, ActualHeight);
                        }

                        // add the new one
                        adornerLayer.Add(leftSideAdorner);
                        // This flag is set only when an adorner was actually added; nothing in
                        // this class clears it, including HideMagnetIndicator.
                        IsShowMagnetIndicator = true;
                    }
                }
                else if (magnetedPos == StartTime + Duration)
                {
                    // right side
                    AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(_view);
                    if (adornerLayer != null)
                    {
                        if (rightSideAdorner != null)
                        {
                            // remove first the previously created adorner                        
                            adornerLayer.Remove(rightSideAdorner);
                            rightSideAdorner = null;
                        }

                        if (this is TransitionItemViewModel)
                        {
                            rightSideAdorner = new RightHalfBracket(_view, ActualHeight);
                        }
                        else
                        {
                            rightSideAdorner = new RightBracketAdorner(_view, ActualHeight);
                        }

                        // add the new one
                        adornerLayer.Add(rightSideAdorner);
                        IsShowMagnetIndicator = true;
                    }
                }
            }
        }

        /// <summary>
        /// Hide magnet indicators from the user.
        /// </summary>
        ///<param name="action">element magnet action.</param>
        public virtual void HideMagnetIndicator(TimelineMagnetAction action)
        {
            if (_view != null)
            {
                // Both sides are removed whatever the action is; when no adorner layer is found,
                // the adorner references are left untouched.
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(_view);
                if (adornerLayer != null)
                {
                    // remove first the previously created adorner                        
                    if (leftSideAdorner != null)
                    {
                        adornerLayer.Remove(leftSideAdorner);
                        leftSideAdorner = null;
                    }

                    if (rightSideAdorner != null)
                    {
                        adornerLayer.Remove(rightSideAdorner);
                        rightSideAdorner = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the indicator indicating whether is showing magnet indicator.
        /// </summary>
        /// <remarks>The flag added for enhancing timeline magnet implementation in order
        /// to avoid concurrent exception happened while collection has been updated in
        /// list enumerator.</remarks>
        public bool IsShowMagnetIndicator
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the best track to do a trim / slip / roll edit based on what the offset will be
        /// Audio items never change track
        /// Video items will either return the same track, or a datamodel track changed in one direction only - 
        /// either up or down...
        /// </summary>
        /// <param name="offset">moving offset</param>
        /// <returns></returns>
        public TrackViewModel GetAffectedTrack(int offset)
        {
            // Throws if the item has no parent track.
            return ParentTrack.GetAffectedTrack(offset);
        }

        public void GetItemInfo(ref string filePath, ref long startTime, ref long offset, ref long duration, ref long nativeDuration)
        {
            // Fails if the asset id has no media asset.
            filePath = _model.AssetID.MediaAsset.FullName;
            startTime = _model.StartTime;
            offset = _model.LeftOffset;
            duration = _model.Duration;
            nativeDuration = _model.NativeMediaDuration;

        }

        /// <summary>
        /// Execute while underlaying model instance property value changed.
        /// </summary>
        /// <param name="name" >Property name.</param>
        protected virtual void OnModelPropertyChanged(string name)
        {
            // When the model reports a selection change, the timeline's SelectItems list is kept
            // in step with it.
            if (string.Equals("IsSelected", name))
            {
                if (this.IsSelected)
                {
                    // Only an item that selects itself goes into SelectItems. Any other selection
                    // path publishes an empty selection event instead.
                    if (SelectItem == this && !Timeline.SelectItems.Contains(this))
                    {
                        Timeline.SelectItems.Add(this);
                    }
                    else
                    {
                        // This branch is also taken when the item is already in SelectItems, so
                        // re-raising IsSelected publishes an empty selection event.
                        EditingSolution.GetEvent<MovieSelectedChangedEvent>()
                                .Publish(new MovieSelectedChangedEventArgs(null, null));
                    }
                }
                else
                {
                    if (this.SelectItem == this)
                    {
                        if (Timeline.SelectItems.Contains(this))
                        {
                            Timeline.SelectItems.Remove(this);
                        }
                    }
                }
            }
            else if (string.Equals(name, "ZoomRatio"))
            {
                // Only stretchable items move the time cursor back inside themselves after a zoom
                // change.
                if (this.DataModel is IStretchableItem)
                {
                    TimelineViewModel timeline = this.FindParent<TimelineViewModel>();
                    if (timeline != null)
                    {
                        timeline.MakeTimeCursorInItem(this);
                    }
                }
            }
            // Every model property change empties the menu, so ContextMenu_Opened rebuilds it the
            // next time the menu opens.
            if (this.MenuActions != null)
            {
                this.MenuActions.Clear();
            }
        }

        /// <summary>
        /// Execute while underlaying model instance be added to track.
        /// </summary>
        internal virtual void OnAddedToTrack()
        {
            // Selection stored on the model is applied again once the item is on a track, because
            // Timeline is available only from that point.
            if (this.IsSelected)
            {
                if (this.SelectItem == this)
                {
                    if (!Timeline.SelectItems.Contains(this))
                    {
                        Timeline.SelectItems.Add(this);
                    }
                }

            }
            if (this.IsSelected)
            {
                SetSelectedContent(this);
            }
        }

        /// <summary>
        /// Change visual item basic timeline parameters for trim operation.
        /// </summary>
        /// <param name="leftTrim" >If the loading hand is hit by left trim.</param>
        /// <param name="offset" >Distance changed by while mouse moving.</param>
        internal void Trim(bool leftTrim, Int64 offset)
        {
            _model.Trim(leftTrim, offset, false);
        }

        /// <summary>
        /// Change visual item basic timeline parameters for slip operation.
        /// </summary>
        /// <param name="offset" >Distance changed by while mouse moving.</param>
        internal void Slip(Int64 offset)
        {
            _model.Slip(offset);
        }

        /// <summary>
        /// Init context menu according to the current editing view.
        /// </summary>
        protected virtual void InitContextMenu()
        {

        }


        /// <summary>
        /// Execute while model property changed.
        /// </summary>
        /// <param name="sender" >Event sender.</param>
        /// <param name="e" >Event argument.</param>
        protected void VisuaiItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The model's change is first forwarded to bindings, and only then handled as a model
            // change.
            this.OnPropertyChanged(e.PropertyName);
            this.OnModelPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Execute while visual item is loaded in treeview.
        /// </summary>
        /// <param name="sender" >Event sender.</param>
        protected virtual void OnLoaded(object sender)
        {
            FrameworkElement item = sender as FrameworkElement;
            if (item != null)
            {
                _view = item;
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(_view);
                // The UI event handlers are attached to each element this item is loaded into;
                // OnUnLoaded detaches them from the same element.
                this.ItemEventHelper.AttachUIEvent(item);
                if (item.ContextMenu != null)
                {
                    // The handler is attached only if the element already has a context menu when
                    // it loads.
                    item.ContextMenu.Opened += ContextMenu_Opened;
                }
            }
        }

        /// <summary>
        /// Execute while visual item is unloaded from treeview.
        /// </summary>
        /// <param name="sender" >Event sender.</param>
        protected virtual void OnUnLoaded(object sender)
        {
            if (_view != null)
            {
                this.ItemEventHelper.DetachUIEvent(_view);
                if (_view.ContextMenu != null)
                {
                    _view.ContextMenu.Opened -= ContextMenu_Opened;
                    // The menu is cleared and dropped only when there is a context menu, so a view
                    // without a menu keeps its collection.
                    MenuActions.Clear();
                    _menuActions = null;
                }
                // Clearing the view means the magnet and lock code skips any work on UI that has
                // been unloaded.
                _view = null;
            }
        }

        /// <summary>
        /// Execute while context menu is opened.
        /// </summary>
        /// <param name="sender" >Instance of ContextMenu menu type.</param>
        /// <param name="e" >Event argumment.</param>
        /// <remarks>If you add custom menu by <see cref="VisualItemViewModel.MenuActions"/>,
        /// you must override method <see cref="ContextMenu_Opened"/> and invoke base execution
        /// to keep pre-defined menu items as they are.</remarks>
        protected virtual void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            // An empty menu is treated as not yet built and is built again here, which covers the
            // clearing done after property changes and after unloading.
            if (this.MenuActions.Count <= 0)
            {
                InitContextMenu();
            }
            ContextMenu menu = sender as ContextMenu;
            if (menu != null)
            {
                ContextMenuHelper.UpdateContextMenuEnabled(menu);
            }

            // Each command is refreshed only if it already exists, because these commands are
            // created lazily.
            if (null != _pasteCommand)
            {
                _pasteCommand.RaiseCanExecuteChanged();
            }

            if (null != _setClipMarkerCommand)
            {
                _setClipMarkerCommand.RaiseCanExecuteChanged();
            }

            if (null != _previousClipMarkerCommand)
            {
                _previousClipMarkerCommand.RaiseCanExecuteChanged();
            }

            if (null != _nextClipMarkerCommand)
            {
                _nextClipMarkerCommand.RaiseCanExecuteChanged();
            }

            if (null != _deleteClipMarkerCommand)
            {
                _deleteClipMarkerCommand.RaiseCanExecuteChanged();
            }

            if (null != _deleteAllClipMarkersCommand)
            {
                _deleteAllClipMarkersCommand.RaiseCanExecuteChanged();
            }

            if (null != _addToFavoritesCommand)
            {
                _addToFavoritesCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Remove current visual item from parent track.
        /// </summary>
        /// <param name="mode" >The operate mode to remove current visual item.</param>
        public virtual void RemoveItSelf(TrackOperateMode mode)
        {
            this.ParentTrack.RemoveVisualItem(this._model, mode);
        }

        /// <summary>
        /// Mark current visual item as selected in UI.
        /// </summary>
        /// <param name="selectedContent" >The selected content in timeline, this is the content
        /// if is going to show effect track in UI.</param>
        internal virtual void SetSelectedContent(VisualItemViewModel selectedContent)
        {
            // A locked target (SelectItem) leaves this item's own selection untouched, but the
            // call still spreads to the grouped items below.
            if (!this.SelectItem.IsLocked)
            {
                this.IsSelected = true;
                // Only the item that was right-clicked keeps the selected-content flag; the others
                // are selected without it.
                this.IsSelectedContent = (selectedContent == this);
            }
            // This flag is set by the item that started the call. It stops the recursion after one
            // level, so grouped items do not spread the call back to one another.
            if (this._isNoSetRelateds)
            {
                this._isNoSetRelateds = false;
                return;
            }
            List<VisualItemViewModel> relateds = GetRelatedItems();
            if (relateds != null)
            {
                foreach (VisualItemViewModel item in relateds)
                {
                    item._isNoSetRelateds = true;
                    // The selected-content flag reaches a related item only if this item holds it.
                    // The flag is then passed to that item itself, which receives true.
                    item.SetSelectedContent(this.IsSelectedContent ? item : null);
                }
            }
        }

        /// <summary>
        /// Cancel selected visual item so that it's not show selected in UI any more.
        /// </summary>
        internal virtual void UnSetSelected()
        {
            this.IsSelected = false;
            this.IsSelectedContent = false;
            // Like SetSelectedContent, this spreads to grouped items for one level only.
            if (this._isNoSetRelateds)
            {
                this._isNoSetRelateds = false;
                return;
            }
            List<VisualItemViewModel> relateds = GetRelatedItems();
            if (relateds != null)
            {
                foreach (VisualItemViewModel item in relateds)
                {
                    item._isNoSetRelateds = true;
                    item.UnSetSelected();
                }
            }
        }

        /// <summary>
        /// Get all the visual items which is grouped with current visual item.
        /// </summary>
        /// <returns>Related visual items collection.</returns>
        internal virtual List<VisualItemViewModel> GetRelatedItems()
        {
            // Returns null, not an empty list, for an ungrouped item, so callers have to check for
            // null.
            if (!this.IsGrouped)
            {
                return null;
            }
            List<VisualItemViewModel> relatedItems = new List<VisualItemViewModel>();
            if (Timeline != null)
            {
                foreach (VisualItemViewModel item in Timeline.GetAllItems())
                {
                    // Items match when they have the same group id and group type; the Contains
                    // check keeps an item from being added twice if GetAllItems returns it more
                    // than once.
                    if (item != null && item != this && item.GroupID == GroupID && item.GroupType == GroupType
                        && !relatedItems.Contains(item))
                    {
                        relatedItems.Add(item);
                    }
                }
            }
            return relatedItems;
        }

        /// <summary>
        /// Define condition when paste command available.
        /// </summary>
        /// <returns>If it allowed to execut PasteCommand.</returns>
        protected virtual bool CanPasteCommandExecute()
        {
            if (!TimelineCommands.PasteItemsCommand.CanExecute(null))
            {
                return false;
            }
            TimelineViewModel timeline = this.FindParent<TimelineViewModel>();
            // Pasting from this item is allowed only when the clipboard holds keyframes that the
            // timeline accepts for this item.
            if (timeline != null && timeline.CopyFormat != CopyFormat.KeyFrame)
            {
                return false;
            }
            return timeline != null && timeline.CanKeyFramesPaste(this, TrackOperateMode.Normal);
        }

        /// <summary>
        /// Define condition when paste command excuted.
        /// </summary>
        protected virtual void PasteCommandExecute()
        {
            // CanExecute is checked again, because the state of the global command can change
            // after the menu was opened.
            if (TimelineCommands.PasteItemsCommand.CanExecute(null))
            {
                TimelineCommands.PasteItemsCommand.Execute(null);
            }
        }

        /// <summary>
        /// Add current content to favourites list.
        /// </summary>
        protected virtual void AddToFavorites()
        {
            if (_model != null)
            {
                ICustomizableItem customItem = _model as ICustomizableItem;
                // Custom items are never marked as favorites; only items that are not custom, or
                // not customizable at all, are.
                if (customItem == null || !customItem.IsCustom)
                {
                    IEffectAsset asset = _model.AssetID.EffectAsset;
                    if (asset != null)
                    {
                        asset.IsFavorite = true;
                    }
                }
            }
        }

        /// <summary>
        /// Define condition if add to favourite list available.
        /// </summary>
        /// <returns>If available to addd to favourites.</returns>
        protected virtual bool CanAddToFavorites()
        {
            return true;
        }
    }
}
