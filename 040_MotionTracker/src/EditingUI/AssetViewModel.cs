/*
 * Provides the WPF view models behind an asset tree. AssetViewModel wraps an Asset model and
 * re-raises the model's property changes. It sizes thumbnails to fit an 80x60 box and builds drag
 * adorner elements from the view's resources, once a Loaded command has supplied that view.
 * CategoryViewModel mirrors a Category's ReadOnlyGroups as child group view models and keeps them
 * in step through a collection-changed handler until it is reset or disposed. EffectAssetViewModel
 * adds effect flags and commands that wrap each flag change in an undo History transaction. The
 * comparers order assets for sorted collection views and all end in EffectNameCompare.
 */
using SelleVan;
using SelleVan.Assets.Interface;
using SelleVan.AssetsManager;
using SelleVan.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using SelleVan.Editing;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Base for tree items backed by an Asset. It is a dependency object, since IsSelected goes
    /// through GetValue/SetValue. The constructor subscribes to the model's PropertyChanged event
    /// and only Dispose(true) removes that handler, so until then the model holds a delegate to
    /// this view model.
    /// </summary>
    public abstract class AssetViewModel : TreeViewItemViewModel, IDragSource
    {
        /// <summary>
        /// Constraint passed to Measure when an adorner ContentControl is built, so its DesiredSize
        /// is computed against at most 200x200.
        /// </summary>
        protected static readonly Size MaxAdornerSize = new Size(200, 200);
        /// <summary>
        /// Resource keys looked up with FindResource on View. FindResource throws if a key is not
        /// found, so the later null check only covers a resource that is not a DataTemplate.
        /// </summary>
        protected static readonly string SingleAdornerTemplateKey = "SingleAssetDragAdornerTemplate";
        protected static readonly string MultiAdornerTemplateKey = "MultiAssetsDragAdornerTemplate";

        /// <summary>
        /// Defaults to false. EffectAssetViewModel watches changes to this property in its
        /// OnPropertyChanged override and raises IsSelectedChanged.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(AssetViewModel), new UIPropertyMetadata(false));

        /// <summary>
        /// The default size is returned while the model has no thumbnail. Its 80:60 (4:3) ratio is
        /// also the viewport ratio in UpdateImageSize, and the Max values cap the fitted size
        /// there.
        /// </summary>
        private static double DefaultThumbnailWidth = 80.0;
        private static double DefaultThumbnailHeight = 60.0;
        private static double MaxThumbnailWidth = 80.0;
        private static double MaxThumbnailHeight = 60.0;

        /// <summary>
        /// Assigned once in the constructor and dereferenced without checks throughout, so it must
        /// be non-null.
        /// </summary>
        protected Asset _model;
        protected FrameworkElement _view;
        protected UIElement _dragAdornerElement;
        protected UIElement _multiDragAdornerElement;
        /// <summary>
        /// Starts true. Only the IsDragAdornerEnable setter consults the preview render mode.
        /// </summary>
        protected bool _isDragAdornerEnable = true;

        /// <summary>
        /// Written only through the protected ImageWidth/ImageHeight setters from UpdateImageSize.
        /// They are read only while the model has a thumbnail, and stay 0 until a size has been
        /// computed.
        /// </summary>
        double _thumbnailDisplayWidth;
        double _thumbnailDisplayHeight;

        public bool CreateByAITag;
        public bool CreateByFace;
        public bool CreateByPlace;

        /// <summary>
        /// Sizes are computed before the PropertyChanged subscription, so the first UpdateImageSize
        /// already raises ImageWidth, ImageHeight and ImageStretch notifications during
        /// construction.
        /// </summary>
        public AssetViewModel(Asset asset, TreeViewItemViewModel parent)
            : base(parent)
        {
            _model = asset;
            UpdateImageSize();
            _model.PropertyChanged += Model_PropertyChanged;
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        internal Asset Model
        {
            get { return _model; }
        }

        public string Name
        {
            get { return _model.Name; }
            set { _model.Name = value; }
        }

        /// <summary>
        /// Prefixes the name with "Asset.", so an asset named Beach yields "Asset.Beach".
        /// EffectAssetViewModel uses "Effect." instead.
        /// </summary>
        public override string AutomationId
        {
            get
            {
                return "Asset." + this.Name;
            }
        }

        /// <summary>
        /// Falls back to DefaultThumbnail when the model has no thumbnail. The base
        /// DefaultThumbnail is null, so the base class then returns null.
        /// </summary>
        public virtual FrameSource ThumbnailSource
        {
            get
            {
                if (_model.ThumbnailSource == null)
                {
                    return DefaultThumbnail;
                }
                return _model.ThumbnailSource;
            }
        }

        public MediaTypes Type
        {
            get { return _model.MediaType; }
        }

        protected SelleVan.Utilities.UndoRedo.History History
        {
            get { return _model.UndoHistory; }
        }

        public string CheckSum
        {
            get { return _model.CheckSum; }
        }

        /// <summary>
        /// Writes to the model only when the value differs. Any change notification reaches
        /// bindings only if the model raises PropertyChanged, which Model_PropertyChanged then
        /// re-raises.
        /// </summary>
        public virtual bool IsFavorite
        {
            get
            {
                return _model.IsFavorite;
            }
            set
            {
                if (_model.IsFavorite != value)
                {
                    _model.IsFavorite = value;
                }
            }
        }

        /// <summary>
        /// Built lazily and cached. A ContentControl whose Content is this view model lets the
        /// template bind to it, and Measure gives it a DesiredSize before it is shown. While View
        /// is null this returns null, and the cached element stays after UnLoaded.
        /// </summary>
        internal UIElement DragAdornerElement
        {
            get
            {
                if (_dragAdornerElement == null && View != null)
                {
                    ContentControl tmp = new ContentControl { Content = this };
                    DataTemplate adornerTemplate = View.FindResource(SingleAdornerTemplateKey) as DataTemplate;
                    if (adornerTemplate != null)
                    {
                        tmp.ContentTemplate = adornerTemplate;
                        tmp.Measure(MaxAdornerSize);
                    }
                    _dragAdornerElement = tmp;
                }
                return _dragAdornerElement;
            }
        }

        /// <summary>
        /// Same lazy build with the multi-asset template. It calls FindResource on View without
        /// checking it, so View must already be set by Loaded on first read.
        /// </summary>
        internal UIElement MultiDragAdornerElement
        {
            get
            {
                if (_multiDragAdornerElement == null)
                {
                    ContentControl tmp = new ContentControl { Content = this };
                    DataTemplate adornerTemplate = View.FindResource(MultiAdornerTemplateKey) as DataTemplate;
                    if (adornerTemplate != null)
                    {
                        tmp.ContentTemplate = adornerTemplate;
                        tmp.Measure(MaxAdornerSize);
                    }
                    _multiDragAdornerElement = tmp;
                }
                return _multiDragAdornerElement;
            }
        }

        /// <summary>
        /// Set through Loaded from the sender of the loaded command. UnLoaded clears the backing
        /// field directly, bypassing this virtual setter.
        /// </summary>
        public virtual FrameworkElement View
        {
            get { return _view; }
            set { _view = value; }
        }

        /// <summary>
        /// Reports 80 when the model has no thumbnail, otherwise the fitted width from
        /// UpdateImageSize.
        /// </summary>
        public virtual double ImageWidth
        {
            get
            {
                if (_model.ThumbnailSource == null)
                {
                    return DefaultThumbnailWidth;
                }
                return _thumbnailDisplayWidth;
            }

            // Also raises ImageStretch, because that value is derived from both sizes.
            protected set
            {
                _thumbnailDisplayWidth = value;
                OnPropertyChanged("ImageWidth");
                OnPropertyChanged("ImageStretch");
            }
        }

        public virtual double ImageHeight
        {
            get
            {
                if (_model.ThumbnailSource == null)
                {
                    return DefaultThumbnailHeight;
                }
                return _thumbnailDisplayHeight;
            }

            protected set
            {
                _thumbnailDisplayHeight = value;
                OnPropertyChanged("ImageHeight");
                OnPropertyChanged("ImageStretch");
            }
        }

        /// <summary>
        /// Either side at or below 5 gives None, so an 80x3 fit is not stretched. An 80x60 fit
        /// gives Uniform.
        /// </summary>
        public Stretch ImageStretch
        {
            get
            {
                if (ImageHeight <= 5 || ImageWidth <= 5)
                {
                    return Stretch.None;
                }

                return Stretch.Uniform;
            }
        }

        /// <summary>
        /// The base returns null. Subclasses override this to give ThumbnailSource a placeholder
        /// when the model has none.
        /// </summary>
        internal virtual FrameSource DefaultThumbnail
        {
            get { return null; }
        }

        /// <summary>
        /// Nearest ancestor StaticGroupViewModel found via FindParent. The favorite and custom
        /// commands use it to decide which group this item sits in.
        /// </summary>
        public virtual StaticGroupViewModel ContainerCommonGroup
        {
            get
            {
                return this.FindParent<StaticGroupViewModel>();
            }
        }

        public virtual bool IsReadonly
        {
            get { return false; }
        }

        public virtual bool CanUse
        {
            get { return true; }
        }

        public bool IsDragAdornerEnable
        {
            get
            {
                return _isDragAdornerEnable;
            }
            set
            {
                //adorner is not functioned in Overlay mode
                if (value && EditingSolution.Configuration.Preview.RenderMode == PreviewRenderMode.Overlay)
                {
                    return;
                }

                if(_isDragAdornerEnable != value)
                {
                    _isDragAdornerEnable = value;
                    OnPropertyChanged("IsDragAdornerEnable");
                }
            }
        }

        /// <summary>
        /// Returns a new command on each read. The bound view passes its element as the parameter,
        /// which reaches the virtual Loaded.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnLoaded);
            }
        }

        /// <summary>
        /// Also a new command per read, routed to the virtual UnLoaded.
        /// </summary>
        public ICommand UnLoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnUnLoaded);
            }
        }

        private void OnLoaded(object sender)
        {
            Loaded(sender);
        }

        private void OnUnLoaded(object sender)
        {
            UnLoaded(sender);
        }

        /// <summary>
        /// A sender that is not a FrameworkElement sets View to null, which leaves
        /// DragAdornerElement unbuilt.
        /// </summary>
        protected virtual void Loaded(object sender)
        {
            View = sender as FrameworkElement;
        }

        /// <summary>
        /// Clears the field directly, so an overridden View setter is not called on unload.
        /// </summary>
        protected virtual void UnLoaded(object sender)
        {
            _view = null;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Empty list in the base, for subclasses to fill with their menu entries.
        /// </summary>
        protected virtual List<MenuItemSource> ConstructMenu()
        {
            return new List<MenuItemSource>();
        }

        /// <summary>
        /// Every model property name is re-raised under the same name, so bindings to same-named
        /// members such as Name, IsFavorite or ThumbnailSource refresh. The two hooks then run for
        /// the names they handle.
        /// </summary>
        protected virtual void Model_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);

            switch (e.PropertyName)
            { 
                // A new thumbnail can change the aspect ratio, so the display size is recomputed.
                case "ThumbnailSource":
                    {
                        OnThumbnailChanged();
                        break;
                    }

                case "IsFavorite":
                    {
                        OnIsFavoriteChanged();
                        break;
                    }
            }
        }

        /// <summary>
        /// Empty in the base. Runs after the IsFavorite notification has been re-raised.
        /// </summary>
        protected virtual void OnIsFavoriteChanged() { }

        protected virtual void OnThumbnailChanged()
        {
            UpdateImageSize();
        }

        /// <summary>
        /// Fits the thumbnail into the 80x60 box while keeping its aspect ratio, and never scales
        /// it above its own size. A 160x90 image (ratio 1.78 &gt; 1.33) gives width min(80,160)=80
        /// and height 80/1.78=45. A 30x60 image (ratio 0.5) gives height 60 and width 30. A 40x20
        /// image gives width 40 and height 20. Without a local frame, nothing is changed.
        /// </summary>
        private void UpdateImageSize()
        {
            // update image size.
            if (_model.ThumbnailSource != null && _model.ThumbnailSource.FrameOnLocal != null)
            {
                // Any exception from reading the frame is swallowed, leaving whatever sizes were
                // set before it.
                try
                {
                    ImageSource source = _model.ThumbnailSource.FrameImage;
                    if (source != null)
                    {
                        // Comparing with the viewport ratio picks the limiting side: wider images
                        // are capped by width, taller or equal ones by height.
                        double ImageRatio = source.Width / source.Height;
                        double ViewportRatio = DefaultThumbnailWidth / DefaultThumbnailHeight;

                        if (ImageRatio > ViewportRatio)
                        {
                            ImageWidth = Math.Min(MaxThumbnailWidth, source.Width);
                            ImageHeight = ImageWidth / ImageRatio;
                        }
                        else
                        {
                            ImageHeight = Math.Min(MaxThumbnailHeight, source.Height);
                            ImageWidth = ImageHeight * ImageRatio;
                        }
                    }
                    else
                    {
                        // A frame that is present locally but yields no image falls back to the
                        // default 80x60.
                        ImageWidth = DefaultThumbnailWidth;
                        ImageHeight = DefaultThumbnailHeight;
                    }
                }
                catch// exception
                {
                }
            }
        }

        /// <summary>
        /// Unsubscribing here releases the model's reference to this view model, so callers need to
        /// dispose items they remove from the tree.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                _model.PropertyChanged -= Model_PropertyChanged;
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Drag payload holding the dragged asset ids and the drag source. Both constructor arguments
    /// are required, and the list is stored as given.
    /// </summary>
    public class DragAssets
    {
        /// <summary>
        /// A weak reference, so the payload does not keep the source alive. DragSource returns null
        /// once the source has been collected.
        /// </summary>
        WeakReference _dragSource;
        List<AssetId> _assets;

        public DragAssets(IDragSource source, List<AssetId> assets)
        {
            if (source == null || assets == null)
            {
                // The same exception, with "DragAssets" as its parameter name, is thrown for
                // either null argument.
                throw new ArgumentNullException("DragAssets");
            }
            _dragSource = new WeakReference(source);
            _assets = assets;
        }

        public IDragSource DragSource
        {
            get { return _dragSource.Target as IDragSource; }
        }

        public List<AssetId> Assets
        {
            get { return _assets; }
        }
    }

    /// <summary>
    /// Tree node for a Category. Its Children mirror the category's ReadOnlyGroups as
    /// StaticGroupViewModel items in the same order.
    /// </summary>
    public class CategoryViewModel : TreeViewItemViewModel
    {
        private Category _model;
        /// <summary>
        /// Becomes true only after InitCategory has run with a non-null category. ResetCategory
        /// uses it to know whether a subscription and children exist to tear down.
        /// </summary>
        private bool _isInited = false;

        /// <summary>
        /// With a null category, _model stays null and nothing is built or subscribed.
        /// </summary>
        public CategoryViewModel(Category category, TreeViewItemViewModel parent = null)
            : base(parent)
        {
            InitCategory(category);
        }

        public string Name
        {
            get { return _model.Name; }
        }

        public CategoryType Type
        {
            get { return _model.Type; }
        }

        /// <summary>
        /// RecentlyFiles categories are hidden. Every other type is visible.
        /// </summary>
        public Boolean IsVisible
        {
            get
            {
                if (Type == CategoryType.RecentlyFiles)
                {//Only Media Save Result, don't save AssetID to xml, and don't show the Save Result Category
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Only a MediaCategory carries an undo history. Any other category type yields null.
        /// </summary>
        public SelleVan.Utilities.UndoRedo.History UndoHistory
        {
            get
            {
                if (_model is MediaCategory)
                {
                    return (_model as MediaCategory).UndoHistory;
                }
                return null;
            }
        }

        public ICommand Loaded
        {
            get { return new DelegateCommand<object>(Onloaded); }
        }

        public ICommand UnLoaded
        {
            get { return new DelegateCommand<object>(OnUnloaded); }
        }

        /// <summary>
        /// For each group, a child view model is created and added. Later group changes arrive
        /// through the subscription made at the end.
        /// </summary>
        protected virtual void InitCategory(Category category)
        {
            if (category == null)
            {
                return;
            }
            _model = category;

            StaticGroupViewModel child;
            foreach (StaticGroup item in _model.ReadOnlyGroups)
            {
                child = ViewModelCreater.CreateGroupViewModel(item, this);
                // Theme, Transition and Effect categories keep their default order. Others get an
                // ascending name sort on the child's shared default view, which affects every
                // control bound directly to child.Children.
                if (Type != CategoryType.Theme && Type != CategoryType.Transition && Type != CategoryType.Effect)
                {
                    ListCollectionView view = (ListCollectionView)CollectionViewSource.GetDefaultView(child.Children);
                    if (view != null)
                    {
                        view.CustomSort = new MediaNameCompare { Direction = ListSortDirection.Ascending };
                    }
                }
                if (child != null)
                {
                    this.Children.Add(child);
                }
            }

            ((System.Collections.Specialized.INotifyCollectionChanged)_model.ReadOnlyGroups).CollectionChanged += CategoryViewModel_CollectionChanged;
            _isInited = true;
        }

        /// <summary>
        /// When initialized, the old category is unsubscribed, its children disposed and cleared,
        /// and the tree rebuilt from the new one. Passing null then leaves no children. Before
        /// initialization, the category is only stored, with no children and no subscription.
        /// </summary>
        public void ResetCategory(Category category)
        {
            if (_isInited)
            {
                ((System.Collections.Specialized.INotifyCollectionChanged)_model.ReadOnlyGroups).CollectionChanged -= CategoryViewModel_CollectionChanged;
                if (this.Children != null)
                {
                    foreach (StaticGroupViewModel item in this.Children)
                    {
                        if (item != null)
                        {
                            item.Dispose();
                        }
                    }
                    this.Children.Clear();
                }
                this.InitCategory(category);
            }
            else
            {
                _model = category;
            }
        }

        /// <summary>
        /// Both hooks are empty here and are reached through the Loaded and UnLoaded commands.
        /// </summary>
        protected virtual void Onloaded(object sender) { }

        protected virtual void OnUnloaded(object sender) { }

        /// <summary>
        /// Keeps Children aligned index for index with ReadOnlyGroups. Add inserts at the event's
        /// starting index, Remove disposes and removes at its starting index, and Reset disposes
        /// everything. Replace and Move throw.
        /// </summary>
        private void CategoryViewModel_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    {
                        // A child is built only for NewItems[0], inserted at NewStartingIndex.
                        if (e.NewItems.Count > 0)
                        {
                            StaticGroup newGroup = e.NewItems[0] as StaticGroup;
                            if (newGroup != null)
                            {
                                StaticGroupViewModel model = ViewModelCreater.CreateGroupViewModel(newGroup, this);
                                this.Children.Insert(e.NewStartingIndex, model);
                            }
                        }
                        break;
                    }

                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    {
                        // The bounds check skips a removal whose index is past the current
                        // children, instead of throwing.
                        if (e.OldItems.Count > 0 && e.OldStartingIndex < this.Children.Count)
                        {
                            this.Children[e.OldStartingIndex].Dispose();
                            this.Children.RemoveAt(e.OldStartingIndex);
                        }
                        break;
                    }

                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    {
                        // Walking from the end keeps the remaining indexes valid while items are
                        // removed.
                        for (int i = this.Children.Count - 1; i >= 0; i--)
                        {
                            this.Children[i].Dispose();
                            this.Children.RemoveAt(i);
                        }
                        break;
                    }

                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    {
                        throw new NotSupportedException("CategoryViewModel DOES NOT support Move and Replace operation.");
                    }
            }
        }

        /// <summary>
        /// Same teardown as ResetCategory. It unsubscribes from the groups and disposes each child
        /// before the base disposes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ((System.Collections.Specialized.INotifyCollectionChanged)_model.ReadOnlyGroups).CollectionChanged -= CategoryViewModel_CollectionChanged;
                if (this.Children != null)
                {
                    foreach (StaticGroupViewModel item in this.Children)
                    {
                        if (item != null)
                        {
                            item.Dispose();
                        }
                    }
                    this.Children.Clear();
                }
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Effect item. _model is always an EffectAsset because the constructor only accepts one, so
    /// the casts below hold. Its commands wrap each flag change in a named History transaction, so
    /// one undo reverts it.
    /// </summary>
    public class EffectAssetViewModel : AssetViewModel
    {
        /// <summary>
        /// Raised from OnPropertyChanged whenever the IsSelected dependency property changes.
        /// </summary>
        public delegate void IsSelectedEventHandler(DependencyObject sender, DependencyPropertyChangedEventArgs e);
        public event IsSelectedEventHandler IsSelectedChanged;

        public EffectAssetViewModel(EffectAsset asset, TreeViewItemViewModel parent)
            : base(asset, parent)
        {
        }

        public override bool IsReadonly
        {
            get { return true; }
        }

        public override string AutomationId
        {
            get
            {
                return "Effect." + this.Name;
            }
        }

        public override bool CanUse
        {
            get
            {
                return (_model as EffectAsset).CanUse;
            }
        }

        /// <summary>
        /// Forwarded from the EffectAsset with no caching, so each read reflects the model.
        /// </summary>
        public bool CanShowInPortraitMode
        {
            get
            {
                return (_model as EffectAsset).CanShowInPortraitMode;
            }
        }

        /// <summary>
        /// Unlike the base, this writes to the model even when the value is unchanged.
        /// </summary>
        public override bool IsFavorite
        {
            get
            {
                return _model.IsFavorite;
            }
            set
            {
                _model.IsFavorite = value;
            }
        }

        public bool IsCustom
        {
            get
            {
                return (this._model as EffectAsset).IsCustom;
            }
            set
            {
                (this._model as EffectAsset).IsCustom = value;
            }
        }

        /// <summary>
        /// Returns the asset's TopCategoryName. EffectCategoryCompare groups effects by this value.
        /// </summary>
        public string CategoryName
        {
            get
            {
                return (this._model as EffectAsset).TopCategoryName;
            }
        }

        public string TopCategoryName
        {
            get
            {
                return (this._model as EffectAsset).TopCategoryName;
            }
        }

        /// <summary>
        /// CanExecute is always true. The Start/Commit pair records the change as one
        /// "AddToFavoriteCommand" undo step.
        /// </summary>
        public ICommand AddToFavoriteCommand
        {
            get
            {
                return new DelegateCommand<object>(param =>
                {
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Start("AddToFavoriteCommand");
                    this.IsFavorite = true;
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();

                }, param => true);
            }
        }

        public ICommand RemoveFavoriteCommand
        {
            get
            {
                return new DelegateCommand<object>(param =>
                {
                    // Acts only when the item's containing group is the favorites group, so the
                    // same command elsewhere does nothing.
                    if (this.ContainerCommonGroup.IsFavoritesGroup)
                    {
                        MotionTracker.EditingView.EditingViewSolution.Current.History.Start("RemoveFavoriteCommand");
                        this.IsFavorite = false;
                        MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                    }
                }, param => true);
            }
        }

        public ICommand RemoveAllFavoriteCommand
        {
            get
            {
                return new DelegateCommand<object>(param =>
                {
                    StaticGroupViewModel group = this.ContainerCommonGroup;
                    if (group != null && group.IsFavoritesGroup)
                    {
                        MotionTracker.EditingView.EditingViewSolution.Current.History.Start("RemoveAllFavoriteCommand");
                        // Runs from last to first, so if clearing a flag removes a child from the
                        // group, the indexes still to visit stay valid. Every change lands in one
                        // undo step.
                        for (int i = group.Children.Count - 1; i >= 0; i--)
                        {
                            EffectAssetViewModel effect = group.Children[i] as EffectAssetViewModel;
                            if (effect != null)
                            {
                                effect.IsFavorite = false;
                            }
                        }
                        MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                    }
                }, param => true);
            }
        }

        public ICommand RemoveMyEffectCommand
        {
            get
            {
                return new DelegateCommand<object>(param =>
                {
                    // Clears the custom flag on this effect as one undo step, whatever group it
                    // sits in.
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Start("RemoveMyEffectCommand");
                    this.IsCustom = false;
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                }, param => true);
            }
        }

        public ICommand RemoveAllMyEffectCommand
        {
            get
            {
                return new DelegateCommand<object>(param =>
                {
                    StaticGroupViewModel group = this.ContainerCommonGroup;
                    // Runs only inside the my-effect group. Non-effect children are skipped.
                    if (group != null && group.IsMyEffectGroup)
                    {
                        MotionTracker.EditingView.EditingViewSolution.Current.History.Start("RemoveAllMyEffectCommand");
                        for (int i = group.Children.Count - 1; i >= 0; i--)
                        {
                            EffectAssetViewModel effect = group.Children[i] as EffectAssetViewModel;
                            if (effect != null)
                            {
                                effect.IsCustom = false;
                            }
                        }
                        MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                    }
                }, param => true);
            }
        }


        public ICommand DeleteKeyPressedCommand
        {
            get
            {
                return new DelegateCommand<object>(param =>
                {
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Start("DeleteKeyPressedCommand");
                    // The favorites group takes priority. In any other group the transaction is
                    // opened and committed without a change.
                    if (this.ContainerCommonGroup.IsFavoritesGroup)
                    {
                        this.IsFavorite = false;
                    }
                    else if (this.ContainerCommonGroup.IsMyEffectGroup)
                    {
                        this.IsCustom = false;
                    }
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();

                }, param => true);
            }
        }

        public ICommand AddOrRemoveFavoriteCommand
        {
            get
            {
                return new DelegateCommand<object>(param =>
                {
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Start("AddOrRemoveFavoriteCommand");
                    // The parameter must be a boxed bool. A null or any other type makes the
                    // unboxing throw.
                    this.IsFavorite = (bool)param;
                    MotionTracker.EditingView.EditingViewSolution.Current.History.Commit();
                }, param => true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Dependency property changes arrive here. Only IsSelected is forwarded to
        /// IsSelectedChanged listeners.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            if (e.Property == AssetViewModel.IsSelectedProperty)
            {
                if(IsSelectedChanged != null)
                    IsSelectedChanged(this, e);
            }
        }


    }

    /// <summary>
    /// Orders effects first by category name, using NumericStringCompare, and then by
    /// EffectNameCompare within a category. Direction applies at both levels.
    /// </summary>
    internal class EffectCategoryCompare : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            AssetViewModel assetX = x as AssetViewModel;
            AssetViewModel assetY = y as AssetViewModel;

            string cateX = (x as EffectAssetViewModel).CategoryName;
            string cateY = (y as EffectAssetViewModel).CategoryName;

            if (assetX != null && assetY != null)
            {
                if (cateX == cateY)
                {
                    return EffectNameCompare.Compare(assetX, assetY, Direction);
                }
                else
                {
                    return NumericStringCompare.Compare(cateX, cateY, Direction);
                }
            }
            else
            {
                // Returns -1 when either side is not an AssetViewModel.
                return -1;
            }
        }

        public ListSortDirection? Direction { get; set; }
    }

    /// <summary>
    /// Separates favorites from the rest, and falls back to name order within each set. For
    /// favorite x and plain y, ascending returns 1, placing favorites last, while Descending
    /// returns -1. A null Direction acts as ascending.
    /// </summary>
    internal class EffectFavoriteCompare : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            AssetViewModel assetX = x as AssetViewModel;
            AssetViewModel assetY = y as AssetViewModel;
            if (assetX != null && assetY != null)
            {
                if (assetX.IsFavorite == assetY.IsFavorite)
                {
                    return EffectNameCompare.Compare(assetX, assetY, Direction);
                }
                else
                {
                    int baseV = assetX.IsFavorite ? 1 : -1;
                    if (Direction == ListSortDirection.Descending)
                    {
                        baseV = baseV * -1;
                    }
                    return baseV;
                }
            }
            else
            {
                return -1;
            }
        }

        public ListSortDirection? Direction { get; set; }
    }

    /// <summary>
    /// Plain name order. CategoryViewModel applies it in ascending order to group children.
    /// </summary>
    internal class MediaNameCompare : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {     
            AssetViewModel assetX = x as AssetViewModel;
            AssetViewModel assetY = y as AssetViewModel;
            
            if (assetX != null && assetY != null)
            {
                return EffectNameCompare.Compare(assetX, assetY, Direction);
            }
            else
            {
                return -1;
            }
        }

        public ListSortDirection? Direction { get; set; }
    }


    /// <summary>
    /// Name order shared by all the comparers, with a fixed rank between the four stabilize
    /// effects.
    /// </summary>
    internal class EffectNameCompare
    {
        /// <summary>
        /// The four effect ids that get special ordering. GetCompareValueForStablizeVideo ranks
        /// them 0 to 3 in declaration order.
        /// </summary>
        private static readonly Guid LowStablizeVideo = new Guid("C0765678-60DA-4f19-A184-778048247CE1");
        private static readonly Guid MediumStablizeVideo = new Guid("A2502BAB-CD04-47d6-84FE-50962D5913B6");
        private static readonly Guid HighStablizeVideo = new Guid("D9C2FF4B-5241-47dd-BFFD-449DC01EA35B");
        private static readonly Guid VeryHighStablizeVideo = new Guid("7EF09127-5732-4663-94E4-D45F9AFBA6FB");

        private static IList<Guid> _stablizeVideoGuids = new List<Guid>() { LowStablizeVideo , MediumStablizeVideo , HighStablizeVideo , VeryHighStablizeVideo};

        private static bool IsStablizeVideo(Guid id)
        {
            if (_stablizeVideoGuids.Contains(id))
            {
                return true;
            }
            return false;    
        }

        /// <summary>
        /// The special order applies only when both items are EffectAssetViewModel and both ids are
        /// in the list. A stabilize effect compared with any other item falls back to name order.
        /// </summary>
        private static bool NeedSpecialCompare(AssetViewModel assetX, AssetViewModel assetY)
        {
            if (!(assetX is EffectAssetViewModel)
                || !(assetY is EffectAssetViewModel))
            { return false; }

            EffectAssetViewModel effectX = assetX as EffectAssetViewModel;
            EffectAssetViewModel effectY = assetY as EffectAssetViewModel;


            if (IsStablizeVideo((effectX.Model as EffectAsset).ID) &&
                IsStablizeVideo((effectY.Model as EffectAsset).ID))
            { return true; }

            return false;
        }

        /// <summary>
        /// Returns -1 for any id outside the list. Compare never passes one, because
        /// NeedSpecialCompare checks membership first.
        /// </summary>
        private static int GetCompareValueForStablizeVideo(Guid id)
        {
            if (id.Equals(LowStablizeVideo)) return 0;
            if (id.Equals(MediumStablizeVideo)) return 1;
            if (id.Equals(HighStablizeVideo)) return 2;
            if (id.Equals(VeryHighStablizeVideo)) return 3;

            return -1;
        }
        private static int CompareStablizeVideo(Guid idX , Guid idY)
        {
            int valueX = GetCompareValueForStablizeVideo(idX);
            int valueY = GetCompareValueForStablizeVideo(idY);

            return valueX.CompareTo(valueY);
        }

        /// <summary>
        /// The same instance compares equal. Otherwise the result is name order via
        /// NumericStringCompare, or the stabilize rank: Low (0) against High (2) gives -1 ascending
        /// and 1 when Descending.
        /// </summary>
        public static int Compare(AssetViewModel assetX, AssetViewModel assetY, ListSortDirection? direction)
        {
            if (assetX == assetY) { return 0; }

            if (!NeedSpecialCompare(assetX, assetY))
            {
                return NumericStringCompare.Compare(assetX.Name, assetY.Name, direction);  
            }

            EffectAssetViewModel effectX = assetX as EffectAssetViewModel;
            EffectAssetViewModel effectY = assetY as EffectAssetViewModel;

            int baseV = CompareStablizeVideo((effectX.Model as EffectAsset).ID, (effectY.Model as EffectAsset).ID);
            if (direction == ListSortDirection.Descending)
            {
                baseV *= -1;
            }

            return baseV;
        }
    }
}
