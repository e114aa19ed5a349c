/*
 * Backs a clip-art panel. It builds a tree of clip-art groups from CategoryManager's ClipArt
 * category, remembers which asset the user selects, and adds clip art to the bound effect track as
 * one undo step. Building the tree waits until CategoryManager has finished initializing: the
 * class subscribes once to InitializeCompleted and does the build on the view model's dispatcher
 * thread. GetClipArtProperty binds the track and resets offsets and rotation to zero; until it is
 * called, AddClipArt has no effect.
 */
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Editing;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace MotionTracker.EditingUI
{
    public class ClipArtPropertyViewModel : TreeViewItemViewModel
    {
        #region Fields
        private DelegateCommand<object> _addClipArtCommand;    
        private long _offsetX;
        private long _offsetY;
        private double _rotation;
        private EffectTrack _effectTrack;
        /// <summary>
        /// The last asset chosen in the tree. Asset_IsSelectedChanged updates it without raising a
        /// change notification.
        /// </summary>
        private TreeViewItemViewModel _selectedItem; 
        private TrackerCategoryViewModel _clipArtCategoryVM;
        private CategoryViewModel TemplateCategoryVM;
        #endregion

        #region Constructors
        public ClipArtPropertyViewModel() : base(null)
        {
            Initialize();
        }
   
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the SelectedItem.
        /// </summary>
        public TreeViewItemViewModel SelectedItem
        {
            get
            {
                return _selectedItem;
            }
            set
            {
                // Null assignments are ignored, so the selection survives when the view clears its
                // binding.
                if (value != null)
                {
                    _selectedItem = value;
                }
            }
        }
        
        public ICommand LoadedCommand
        {
            get
            {
                return new DelegateCommand<object>(OnLoaded);
            }
        }

        private void OnLoaded(object sender)
        {
            // Acts only once the tree has children. The first child must be a
            // TrackerGroupViewModel and sender must be a ClipArtProperty, or the casts yield null.
            if (null != _clipArtCategoryVM && _clipArtCategoryVM.Children.Count > 0)
            {
                (_clipArtCategoryVM.Children[0] as TrackerGroupViewModel).OnLoaded();

                TreeView treeView = (sender as ClipArtProperty).FindChildByName("fieldsTreeView") as TreeView;
                int cagegoryIndex = 0;
                foreach (TreeViewItemViewModel graphiceCategory in _clipArtCategoryVM.Children)
                {
                    var treeViewItem = treeView.Items[cagegoryIndex];
                }
            }
        }

        public TrackerCategoryViewModel FieldsCategoryVM
        {
            get { return _clipArtCategoryVM; }
        }

        #endregion

        #region Methods

        #region Command
        public ICommand AddClipArtCommand
        {
            get {
                if (this._addClipArtCommand == null)
                {
                    // Created once and cached. It can always execute, and it adds the clip art
                    // named by the empty string.
                    this._addClipArtCommand = new DelegateCommand<object>(param => this.AddClipArt(""), param => true);
                }

                return this._addClipArtCommand;
            }
        }

        #endregion
        public long OffsetX
        {
            get
            {
                return _offsetX;
            }

            set
            {
                _offsetX = value;
                OnPropertyChanged("OffsetX");
            }
        }

        public long OffsetY
        {
            get
            {
                return _offsetY;
            }

            set
            {
                _offsetY = value;
                OnPropertyChanged("OffsetY");
            }
        }

        public double Rotation
        {
            get
            {
                return _rotation;
            }

            set
            {
                _rotation = value;
                OnPropertyChanged("Rotation");
            }
        }

        public void GetClipArtProperty(EffectTrack effectTrack)
        {
            _effectTrack = effectTrack;
            EffectItem selEffectItem = null;
            if (selEffectItem == null)
            {
                SetDefaultProperty();
            }
            else
            {
                var effectCom = selEffectItem.NeEffectCom;
            }
        }

        private void SetDefaultProperty()
        {
            OffsetX = OffsetY = 0;
            Rotation = 0;
        }


        public void AddClipArt(string clipArtName)
        {
            // The track must be a MotionTrackingTrack. The addition is recorded between
            // UndoHistory.Start and Commit so it forms one undo step, with OnTimelineChanged
            // passed as the callback.
            if (_effectTrack != null)
            {
                _effectTrack.UndoHistory.Start("Add text effect", new Action(EditingView.EditingViewSolution.OnTimelineChanged));
                (_effectTrack as MotionTrackingTrack).AddClipArt(clipArtName);
                _effectTrack.UndoHistory.Commit();
            }
        }
        
        private void GetPropertyCategory()
        {
            // If the manager has no ClipArt category, no groups are built, but FieldsCategoryVM is
            // still announced.
            Category templateCategory = CategoryManager.Instance.GetCategory(CategoryType.ClipArt);

            if (templateCategory != null)
            {
                TemplateCategoryVM = new CategoryViewModel(templateCategory);
                foreach (TreeViewItemViewModel cg in this.TemplateCategoryVM.Children)
                {
                    StaticGroupViewModel sg = cg as StaticGroupViewModel;
                    if (sg != null)
                    {
                        // The first StaticGroupViewModel found only creates _clipArtCategoryVM;
                        // groups are wrapped and added starting with the next one.
                        if (_clipArtCategoryVM == null)
                        {
                            _clipArtCategoryVM = new TrackerCategoryViewModel();
                        }
                        else
                        {
                            TrackerGroupViewModel categoryVM = new TrackerGroupViewModel(sg.Model);
                            categoryVM.InitializeCategory();
                            // Groups with no children are not added.
                            if (categoryVM.HasChildren)
                            {
                                _clipArtCategoryVM.Children.Add(categoryVM);
                                foreach (TreeViewItemViewModel t in categoryVM.Children)
                                {
                                    GraphicsAssetViewModel asetmodel = t as GraphicsAssetViewModel;
                                    if (asetmodel != null)
                                    {
                                        // Each asset starts unselected and draggable, and its
                                        // selection changes feed _selectedItem.
                                        asetmodel.IsDragAdornerEnable = true;
                                        asetmodel.IsSelected = false;
                                        asetmodel.IsSelectedChanged += Asset_IsSelectedChanged;
                                    }
                                }
                                // Only the first group added is expanded, because Count is 1 right
                                // after that group's own add.
                                categoryVM.IsExpanded = _clipArtCategoryVM.Children.Count == 1;
                            }
                        }
                    }
                }
            }

            InitializeCategory();
        }

        private void Asset_ClipArtMouseMove(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void Asset_IsSelectedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to selected is recorded; deselecting leaves _selectedItem as it was.
            if ((bool)e.NewValue)
            {
                this._selectedItem = (sender as TreeViewItemViewModel);
            }
        }
        #endregion

        private void InitializeCategory()
        {
            // Tells bindings to read FieldsCategoryVM again once the tree exists.
            OnPropertyChanged("FieldsCategoryVM");
        }

        private void Initialize()
        {
            // In the constructor TemplateCategoryVM is still null, so this path creates the tree.
            if (null == TemplateCategoryVM)
            {
                CreateTemplateCategory();
            }
            else
            {
                InitializeCategory();
            }
        }

        private void CreateTemplateCategory()
        {
            if (CategoryManager.Instance.IsInitialized)
            {
                GetPropertyCategory();
            }
            else
            {
                // The build is deferred until the manager reports that it is ready.
                CategoryManager.Instance.InitializeCompleted += Instance_InitializeCompleted;
            }
        }

        private void Instance_InitializeCompleted(object sender, EventArgs e)
        {
            // Unsubscribing first makes the build run only once per instance.
            CategoryManager.Instance.InitializeCompleted -= Instance_InitializeCompleted;

            // The event may arrive on another thread, so the build is moved to this object's
            // dispatcher when needed.
            if (this.CheckAccess())
            {
                GetPropertyCategory();
            }
            else
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(GetPropertyCategory));
            }
        }

    }
}
