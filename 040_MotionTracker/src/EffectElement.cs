/*
 * A view model for graphics assets shown in an asset tree, plus a static factory that turns model
 * objects (visual items, tracks, effect properties, assets, groups) into view models. The graphics
 * view model captures its thumbnail element when loaded, tracks clicks on a "ContentGrid" child so
 * the matching mouse-up is marked handled, and offers favorite commands that wrap each change in a
 * History Start/Commit pair. It also starts drags by building a DragAssets data object, showing an
 * adorner and calling WPF DoDragDrop. The factory chooses by item type, track type, media type,
 * effect GUID and property index, and returns null for any case it does not map.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelleVan.Editing;
using SelleVan.AssetsManager;
using System.Windows;
using SelleVan.Common;
using SelleVan.Movie.Interface;

namespace MotionTracker .EditingUI
{
    /// <summary>
    /// Graphics assets are read-only in this view model and can be dragged out of the tree through
    /// the IDragBeginHandler members.
    /// </summary>
    internal class GraphicsAssetViewModel : AssetViewModel, IDragBeginHandler
    {
        /// <summary>
        /// Set when the view loads; the View getter returns it only while this item has a
        /// TreeViewItemViewModel ancestor.
        /// </summary>
        protected FrameworkElement _thumbnailView;
        /// <summary>
        /// Written by the DragAdorner getter and read by GetRelativeOffset, so the getter must run
        /// first for the offset to use the adorner's size.
        /// </summary>
        protected UIElement _currentAdornerElement;
        /// <summary>
        /// True between a mouse-down and the next mouse-up on the content grid.
        /// </summary>
        bool _isClickDown;

        public GraphicsAssetViewModel(SelleVan.AssetsManager.Asset asset, TreeViewItemViewModel parent)
            : base(asset, parent)
        {
        }

        #region IsSelected changed event

        public delegate void IsSelectedEventHandler(DependencyObject sender, DependencyPropertyChangedEventArgs e);

        public event IsSelectedEventHandler IsSelectedChanged;

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Compares dependency property identity, and only raises the event for IsSelected when
            // at least one listener is attached.
            if (ReferenceEquals(e.Property, IsSelectedProperty) && IsSelectedChanged != null)
            {
                IsSelectedChanged(this, e);
            }
        }
        #endregion

        /// <summary>
        /// Takes the loaded element as the thumbnail view, then hooks click tracking on its
        /// ContentGrid before handing the element to the base Loaded.
        /// </summary>
        public void OnLoaded(object sender)
        {
            FrameworkElement fe = sender as FrameworkElement;
            _thumbnailView = fe;
            // Made focusable so the thumbnail can take keyboard focus.
            fe.Focusable = true;

            // FindName searches the thumbnail's name scope; if no ContentGrid exists, no click
            // handlers are attached and mouse-ups are never swallowed.
            FrameworkElement view = fe.FindName("ContentGrid") as FrameworkElement;
            if (view != null)
            {
                view.MouseLeftButtonDown += View_MouseLeftButtonDown;
                view.MouseLeftButtonUp += View_MouseLeftButtonUp;
            }

            base.Loaded(sender);
        }


        protected override void Loaded(object sender)
        {
            FrameworkElement fe = sender as FrameworkElement;
            _thumbnailView = fe;
            fe.Focusable = true;

            FrameworkElement view = fe.FindName("ContentGrid") as FrameworkElement;
            if (view != null)
            {
                view.MouseLeftButtonDown += View_MouseLeftButtonDown;
                view.MouseLeftButtonUp += View_MouseLeftButtonUp;
            }
            // The base Loaded runs last, after the thumbnail is stored and handlers are attached.
            base.Loaded(sender);
        }

        internal void View_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _isClickDown = true;
        }

        internal void View_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a mouse-up that follows a mouse-down on this grid is marked handled, so
            // pressing elsewhere and releasing here lets the event keep routing.
            if (_isClickDown)
            {
                e.Handled = true;
                _isClickDown = false;
            }
        }

        protected void OnTimeCursorMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
        }

        public override FrameworkElement View
        {
            get
            {
                FrameworkElement v = null;
                // The thumbnail is used only when an ancestor TreeViewItemViewModel exists and a
                // thumbnail was captured; otherwise the base view is returned.
                TreeViewItemViewModel parent = this.FindParent<TreeViewItemViewModel>();

                if (parent != null)
                {
                    v = _thumbnailView;
                }

                if (v == null)
                    return base.View;

                return v;
            }

            set
            {
                // The setter writes only the base view, so a value set here is visible only when
                // the getter falls back to base.View.
                base.View = value;
            }
        }

        public override bool IsReadonly
        {
            get
            {
                return true;
            }
        }
        public override string AutomationId
        {
            get
            {
                // For example, an asset named Sky gets the id "Graphics.Sky".
                return "Graphics." + this.Name;
            }
        }

        public string AbsolutePath
        {
            get
            {
                // Casts the model to GraphicsAsset, the type this view model is created with by
                // the factory below.
                return (_model as GraphicsAsset).AbsolutePath;
            }
        }
        public string ThumbnailPath
        {
            get
            {
                return (_model as GraphicsAsset).ThumbnailPath;
            }
        }

        public override bool IsFavorite
        {
            get
            {
                // Reads and writes the model directly with no history entry; the commands below
                // add the undo bracket.
                return _model.IsFavorite;
            }

            set
            {
                _model.IsFavorite = value;
            }
        }

        public override bool CanUse
        {
            get
            {
                GraphicsAsset model = _model as GraphicsAsset;
                return model.CanUse;
            }
        }

        public string CategoryName
        {
            get
            {
                GraphicsAsset model = _model as GraphicsAsset;
                return model.GroupName;
            }
        }

        public System.Windows.Input.ICommand AddToFavoriteCommand
        {
            get
            {
                // Each read builds a new command object; its can-execute check always returns
                // true.
                return new DelegateCommand<object>(
                    (param) =>
                    {
                        // Start and Commit bracket the change so it is recorded as one history
                        // step named after the command.
                        MotionTracker.EditingView.EditingViewSolution.Current.History.Start("AddToFavoriteCommand");
                        this.IsFavorite = true;
                        MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                    },
                    (param) =>
                    {

                        return true;
                    }
                );
            }
        }

        public System.Windows.Input.ICommand RemoveFavoriteCommand
        {
            get
            {
                return new DelegateCommand<object>(
                    (param) =>
                    {
                        // Acts only when the containing group is the favorites group; from any
                        // other group the command does nothing.
                        if (this.ContainerCommonGroup.IsFavoritesGroup)
                        {
                            MotionTracker.EditingView.EditingViewSolution.Current.History.Start("RemoveFavoriteCommand");
                            this.IsFavorite = false;
                            MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                        }

                    },
                    (param) =>
                    {
                        return true;
                    }
                    );
            }
        }

        public System.Windows.Input.ICommand RemoveAllFavoriteCommand
        {
            get
            {
                return new DelegateCommand<object>(
                    (param) =>
                    {
                        StaticGroupViewModel groupModel = this.ContainerCommonGroup;
                        if (groupModel != null)
                        {
                            MotionTracker.EditingView.EditingViewSolution.Current.History.Start("RemoveAllFavoriteCommand");

                            // Walks from the last index to the first, so if clearing a favorite
                            // removes that child from Children, the indexes still to visit stay
                            // valid; children that are not graphics view models are skipped, and
                            // all changes share one history step.
                            for (int i = groupModel.Children.Count - 1; i >= 0; i--)
                            {
                                GraphicsAssetViewModel assetViewModel = groupModel.Children[i] as GraphicsAssetViewModel;
                                if (assetViewModel != null)
                                {
                                    assetViewModel.IsFavorite = false;
                                }
                            }
                            MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                        }
                    },
                    (param) =>
                    {
                        return true;
                    }
                );
            }
        }

        public System.Windows.Input.ICommand DeleteKeyPressedCommand
        {
            get
            {
                return new DelegateCommand<object>(
                    (param) =>
                    {
                        // Same rule as RemoveFavoriteCommand: the Delete key clears the favorite
                        // only inside the favorites group.
                        if (this.ContainerCommonGroup.IsFavoritesGroup)
                        {
                            MotionTracker.EditingView.EditingViewSolution.Current.History.Start("DeleteKeyPressedCommand");
                            this.IsFavorite = false;
                            MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                        }
                    },
                    (param) =>
                    {
                        return true;
                    }
                );
            }
        }
        public System.Windows.Input.ICommand AddOrRemoveFavoriteCommand
        {
            get
            {
                return new DelegateCommand<object>(
                    (param) =>
                    {
                        MotionTracker.EditingView.EditingViewSolution.Current.History.Start("AddOrRemoveFavoriteCommand");
                        // The parameter is unboxed to bool, so a null parameter throws
                        // NullReferenceException and a non-bool one throws InvalidCastException,
                        // after History.Start has already run.
                        this.IsFavorite = (bool)param;
                        MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                    },
                    (param) =>
                    {
                        return true;
                    }
                );
            }
        }
        #region IDrag Begin Handler

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        DragAdorner IDragBeginHandler.DragAdorner
        {
            get
            {
                // Records which element the adorner wraps so GetRelativeOffset can size its offset
                // from it, then builds the adorner over the view's adorner layer.
                _currentAdornerElement = DragAdornerElement;
                return new DragAdorner(View, _currentAdornerElement, System.Windows.Documents.AdornerLayer.GetAdornerLayer(View), 1.0d);
            }
        }

        Point IDragBeginHandler.GetRelativeOffset(ref bool isVisible)
        {
            Point offset = MouseUtilities.GetMousePosition(this.View);
            Size desiredSize = _currentAdornerElement.DesiredSize;
            // Places the adorner so the pointer sits at 50% (or 40% for another element) of its
            // width and 80% of its height; e.g. mouse at (100, 50) with an 80x40 adorner gives
            // (100-40, 50-32) = (60, 18).
            double offsetXRatio = ReferenceEquals(_currentAdornerElement, this.DragAdornerElement) ? 0.5 : 0.4;
            double offsetYRatio = 0.8;
            return new Point(offset.X - desiredSize.Width * offsetXRatio, offset.Y - desiredSize.Height * offsetYRatio);
        }

        void IDragBeginHandler.OnDragBegin(DragBeginEventArgs e)
        {
            // The selected-id list is empty, so the drag data carries this view model and no extra
            // ids.
            List<SelleVan.Assets.Interface.AssetId> selectedIDs = new List<SelleVan.Assets.Interface.AssetId>();

            DataObject dataObj = new DataObject(typeof(DragAssets), new DragAssets(this, selectedIDs));
            this.IsDragAdornerEnable = true;
            MotionTracker.EditingView.EditingViewSolution.PreivewView.ClearPreviewSelection();
            // The preview selection is cleared before the drag begins; DoDragDrop blocks until the
            // drop ends and allows either copy or move.
            System.Windows.DragDrop.DoDragDrop(this.View, dataObj, DragDropEffects.Copy | DragDropEffects.Move);
        }

        void IDragBeginHandler.OnGiveFeedback(System.Windows.GiveFeedbackEventArgs e)
        {
            // The standard drag cursors are kept for the whole drag.
            e.UseDefaultCursors = true;
        }
        #endregion
    }


    /// <summary>
    /// Factory methods that map model objects to their view models, returning null where a type has
    /// no mapping.
    /// </summary>
    public static class ViewModelCreater
    {
        /// <summary>
        /// Effect identifiers collected under one name; several come from EffectGuids and the rest
        /// are fixed literals.
        /// </summary>
        static class NeedWrapEffectGUID
        {
            public static Guid Crop = new Guid("5f07985d-f2b3-4f00-8f16-f1cabebc72e2");
            public static Guid ColorBalance = new Guid("52962b79-cbde-473e-9db9-e461b05af42e");
            public static Guid Vortex = new Guid("e1270f79-5fae-4746-b541-64eb0d3af234");
            public static Guid Bass = EffectGuids.BassEffect;
            public static Guid Treble = EffectGuids.TrebleEffect;
            public static Guid LowPass = EffectGuids.LowPassEffect;
            public static Guid HighPass = EffectGuids.HighPassEffect;
            public static Guid Exposure = new Guid("bbead49b-a907-4701-9ec9-ddffae2374c7");
            public static Guid Vintage = EffectGuids.VintageEffect;
            public static Guid Speed = new Guid("F76DBC26-9A59-4940-95AC-3A5E2FA04CA7");
            public static Guid StabilizeVideo = new Guid("60977cdc-86a8-4894-9dbb-65c1d02f92a3");
            public static Guid FilmLook = new Guid("afc4ee55-b40b-4fae-95e7-73552ba418bb");
            public static Guid PillarBoxFiller = new Guid("{0ffe3e8d-4fe5-42b9-adf6-3329a5987f09}");

        }

        public static VisualItemViewModel CreateVisualItemViewModel(VisualItem item, TreeViewItemViewModel parent)
        {
            VisualItemViewModel viewModel = null;
            // Effect items get a view model only when the parent is a TrackViewModel; transitions
            // always get one; the listed item types, and any type not listed, return null.
            switch (item.ItemType)
            {
                case ItemType.EffectItem:
                    if (parent is TrackViewModel)
                    {
                        viewModel = new EffectItemViewModel(item as EffectItem, parent);
                    }
                    break;
                case ItemType.TransitionItem:
                    viewModel = new TransitionItemViewModel(item as TransitionItem, parent);
                    break;
                case ItemType.DrawingItem:
                case ItemType.SubtitlingItem:
                case ItemType.ShapeItem:
                case ItemType.StrokeItem:
                case ItemType.TextItem:
                case ItemType.AudioItem:
                case ItemType.CommonGroup:
                    break;
            }
            return viewModel;
        }

        public static TrackViewModel CreateTrackViewModel(Track track, TreeViewItemViewModel parent)
        {
            TrackViewModel viewModel = null;

            // TextAndShape and DrawingClip tracks share the motion tracking view model; any track
            // type not listed returns null.
            switch (track.Type)
            {
                case TrackType.Audio:
                    viewModel = new AudioTrackViewModel(track as AudioTrack, parent);
                    break;
                case TrackType.Video:
                    viewModel = new VideoTrackViewModel(track as VideoTrack, parent);
                    break;
                case TrackType.TextAndShape:
                case TrackType.DrawingClip:
                    viewModel = new MotionTrackingTrackViewModel(track as MotionTrackingTrack, parent);
                    break;
                case TrackType.AutoTracking :
                    viewModel = new AutoTrackingTrackViewModel(track as AutoTrackingTrack, parent);
                    break;
                case TrackType.SegmentTracking:
                    viewModel = new SegmentTrackingTrackViewModel(track as SegmentTrackingTrack, parent);
                    break;
            }

            return viewModel;
        }

        public static PropertyBaseViewModel NeedWrapEffectToProperty(EffectItemViewModel effect, TreeViewItemViewModel parent)
        {
            return null;
        }

        public static PropertyBaseViewModel CreatePropertyViewModel(Guid id, int index, FXProperty property, TreeViewItemViewModel parent)
        {
            // Ignores the id and index and always builds a long slider; for a property that is not
            // FXPropertyLong the cast yields null.
            return new LongPropertySliderViewModel(property as FXPropertyLong, parent);
        }

        public static PropertyBaseViewModel CreateVOSPropertyViewModel(Guid id, int index, FXProperty property, TreeViewItemViewModel parent)
        {
            PropertyBaseViewModel viewModel = null;

            if (viewModel == null)
            {
                // Returns the lookup table's result, which is null when the id or index has no
                // entry.
                viewModel = CreatePropertyViewModelQueryTable(id, index, property, parent);
            }

            return viewModel;
        }

        private static PropertyBaseViewModel CreatePropertyViewModelQueryTable(Guid id, int index, FXProperty property, TreeViewItemViewModel parent)
        {
            PropertyBaseViewModel viewModel = null;

            // Blur, mosaic and saturation share one slider editor, labelled with the "idsAmount"
            // resource string.
            if (id == EffectGuids.VOSBlur || id == EffectGuids.VOSMosaic || id == EffectGuids.VOSSaturation)
            {
                viewModel = new LongPropertySliderEditorViewModel(property as FXPropertyLong, parent);
                viewModel.Name = MotionTracker.MTResources.Strings.GetString("idsAmount");
            }
            else if (id == EffectGuids.VOSColor)
            {
                viewModel = new ColorPropertyViewModel(property as FXPropertyColor, parent);
            }
            else if (id == EffectGuids.VOSImage)
            {
                // Image effects choose by property index: 0 is the image picker, 1 the crop
                // toggle, 2 the scale slider; any other index returns null.
                if (index == 0)
                {
                    viewModel = new ImagePropertyViewModel(property as FXPropertyLong, parent);
                }
                else if (index == 1)
                {
                    viewModel = new BoolPropertyViewModel(property as FXPropertyBool, parent);
                    viewModel.Name = MotionTracker.MTResources.Strings.GetString("idsCropToArea");
                }
                else if (index == 2)
                {
                    (property as FXPropertyLong).Min = 1;
                    (property as FXPropertyLong).Max = 400;
                    // Min and Max are written onto the passed property itself before wrapping, so
                    // the slider and the property both use the range 1 to 400.
                    viewModel = new LongPropertySliderEditorViewModel(property as FXPropertyLong, parent);
                    viewModel.Name = MotionTracker.MTResources.Strings.GetString("Editing.Scale");
                }
            }

            return viewModel;
        }

        public static AssetViewModel CreateAssetViewModel(SelleVan.AssetsManager.Asset asset, TreeViewItemViewModel parent)
        {
            AssetViewModel viewModel = null;

            // Graphics assets and five effect media kinds get view models; Transition, Music, All
            // and any type not listed return null.
            switch (asset.MediaType)
            {
                case MediaTypes.Graphics:
                    viewModel = new GraphicsAssetViewModel(asset as GraphicsAsset, parent);
                    break;
                case MediaTypes.VideoEffect:
                case MediaTypes.AudioEffect:
                case MediaTypes.GraphEffect:
                case MediaTypes.GraphPlusEffect:
                case MediaTypes.Title:
                    viewModel = new EffectAssetViewModel(asset as EffectAsset, parent);
                    break;
                case MediaTypes.Transition:
                    break;
                case MediaTypes.Music:
                    break;
                case MediaTypes.All:
                    break;
            }

            return viewModel;
        }

        public static StaticGroupViewModel CreateGroupViewModel(SelleVan.AssetsManager.StaticGroup group, TreeViewItemViewModel parent)
        {
            // Each call builds a new group view model; nothing is cached or reused.
            return new StaticGroupViewModel(group, parent);
        }
    }
}
