/*
 * Wraps a StaticGroup model as a tree node whose children are asset view models, one per asset in
 * the group's read-only asset collection. The constructor builds the first children and subscribes
 * to the model's PropertyChanged and the collection's CollectionChanged events. Later adds,
 * removes and resets are mirrored into Children by index, and HasChildren is kept current. Model
 * property changes are re-raised under the same name. Drag-and-drop hooks and load/unload commands
 * are virtual defaults for subclasses, and Dispose undoes both subscriptions and disposes the
 * children.
 */
using SelleVan.AssetsManager;
using SelleVan.Common;
using SelleVan.Editing;
using System;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Input;

namespace MotionTracker.EditingUI
{
    public class StaticGroupViewModel : TreeViewItemViewModel, IDragDropHandler
    {
        /// <summary>
        /// Registered as a dependency property whose default is false, so a new group starts
        /// collapsed.
        /// </summary>
        public static readonly DependencyProperty IsExpandedProperty = DependencyProperty.Register("IsExpanded", typeof(bool), typeof(StaticGroupViewModel), new UIPropertyMetadata(false));
        protected StaticGroup _model;
        bool _hasChildren;
        private bool _isValidDropObjects = false;

        public StaticGroupViewModel(StaticGroup group, TreeViewItemViewModel parent)
            : base(parent)
        {
            _model = group;
            _model.PropertyChanged += Model_PropertyChanged;

            AssetViewModel assetViewModel;
            // Children are built in the model's order so their indices match the collection's,
            // which the change handler relies on when it uses NewStartingIndex and
            // OldStartingIndex directly on Children.
            foreach (Asset asset in group.ReadOnlyAssets)
            {
                assetViewModel = ViewModelCreater.CreateAssetViewModel(asset, this);
                Children.Add(assetViewModel);
            }

            ((System.Collections.Specialized.INotifyCollectionChanged)group.ReadOnlyAssets).CollectionChanged += GroupViewModel_CollectionChanged;
            HasChildren = Children.Count > 0;
        }

        public StaticGroup Model { get { return this._model; } }

        public String Name
        {
            get { return _model.Name; }
            set
            {
                // Only writes through when the name actually differs, so setting the same name
                // never reaches the model's setter.
                if (value != _model.Name)
                {
                    _model.Name = value;
                }
            }
        }
        public MediaTypes Type
        {
            get { return _model.Type; }
        }
        public SelleVan.Utilities.UndoRedo.History History
        {
            // Undo history exists only for EditableGroup models; any other group yields null.
            get { return (_model is EditableGroup) ? (_model as EditableGroup).UndoHistory : null; }
        }
        protected virtual bool IsEditable
        {
            get { return _model is EditableGroup; }
        }
        public bool HasChildren
        {
            get { return _hasChildren; }
            protected set
            {
                if (_hasChildren != value)
                {
                    _hasChildren = value;
                    OnPropertyChanged("HasChildren");
                }
            }
        }

        protected bool IsValidDropObjects
        {
            get
            {
                return _isValidDropObjects;
            }

            set
            {
                _isValidDropObjects = value;
            }
        }

        public virtual bool IsFavoritesGroup
        {
            get { return false; }
        }
        public virtual bool IsMyEffectGroup
        {
            get { return false; }
        }
        public virtual bool IsUpgradable
        {
            get { return false; }

        }

        public override string AutomationId
        {
            get
            {
                // A group named "Effects" gives the id "Group.Effects".
                return "Group." + _model.Name;
            }
        }

        public AssetsSection AssetsConfig
        {
            get { return EditingSolution.Configuration.Assets; }
        }


        public override bool IsExpanded
        {
            get
            {
                return (bool)GetValue(IsExpandedProperty);
            }

            set
            {
                SetValue(IsExpandedProperty, value);
            }
        }

        #region Commands
        public ICommand LoadedCommand
        {
            // Each read creates a new DelegateCommand, so bindings do not share one command
            // instance.
            get { return new DelegateCommand<object>(OnLoaded); }
        }
        public ICommand UnLoadedCommand
        {
            get { return new DelegateCommand<object>(OnUnLoaded); }
        }
        #endregion
        #region Methods

        protected virtual void OnLoaded(object sender)
        {
        }
        protected virtual void OnUnLoaded(object sender)
        {
        }
        #endregion
        #region Event Handlers
        void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Forwards the model's property name unchanged, so bindings to same-named properties
            // here, such as Name and Type, refresh.
            OnPropertyChanged(e.PropertyName);
        }
        public override string ToString()
        {
            return _model.Name;
        }
        protected void GroupViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Only the first new item is turned into a view model and inserted at
                    // NewStartingIndex; any other items in the same event are not handled here.
                    if (e.NewItems.Count > 0)
                    {
                        Asset item = e.NewItems[0] as Asset;
                        if (item != null)
                        {
                            AssetViewModel avm = ViewModelCreater.CreateAssetViewModel(item, this);
                            // The subclass hook runs before the insert, so an override sees the
                            // view model before it appears in Children.
                            this.CollectionAdded(avm);
                            Children.Insert(e.NewStartingIndex, avm);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // The index check means a removal outside the current child range is ignored;
                    // otherwise the child is disposed before it is removed.
                    if (e.OldItems.Count > 0 && e.OldStartingIndex < Children.Count)
                    {
                        Children[e.OldStartingIndex].Dispose();
                        Children.RemoveAt(e.OldStartingIndex);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // Walking backwards keeps RemoveAt from shifting the children not yet visited.
                    for (int i = Children.Count - 1; i >= 0; i--)
                    {
                        Children[i].Dispose();
                        Children.RemoveAt(i);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                    // Both actions throw, so the model collection must not replace or move assets
                    // while this view model is subscribed.
                    throw new NotSupportedException("GroupViewModel DOES NOT support Move and Replace operation.");
            }
            // Runs after every action that does not throw, so HasChildren tracks the child count.
            HasChildren = Children.Count > 0;
        }
        protected virtual void CollectionAdded(AssetViewModel viewModel)
        {
        }
        #endregion

        #region Drag and Drop Methods

        /// <summary>
        /// Called when drag leave but not drag end
        /// e.g. User completes the drag and drop operation without dropping 
        /// outside the window or control with a valid drop target or user presses ESC key.Will be called.
        /// 
        /// e.Effects could be "None" if user presses ESC key.
        /// </summary>
        public virtual void OnCancelDragLeave(DragEventArgs e)
        {
            //Do Nothing
        }

        public virtual void OnDragEnter(object sender, DragEventArgs e)
        {
            // Each drag entry starts as invalid; this base class never sets the flag to true, so
            // only a subclass can mark a drop as valid.
            IsValidDropObjects = false;
        }

        public virtual void OnDragLeave(object sender, DragEventArgs e)
        {
        }

        public virtual void OnDragOver(object sender, DragEventArgs e)
        {
            // While the dragged data is not valid, the effect is forced to Link and the event is
            // marked handled; once valid, this base leaves the effects untouched.
            if (!IsValidDropObjects)
            {
                e.Effects = DragDropEffects.Link;
                e.Handled = true;
                return;
            }
        }
        public virtual void OnDrop(object sender, DragEventArgs e)
        {
            //Do Nothing
        }
        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removing both subscriptions stops the model from calling back into this view
                // model after disposal.
                _model.PropertyChanged -= Model_PropertyChanged;
                ((System.Collections.Specialized.INotifyCollectionChanged)_model.ReadOnlyAssets).CollectionChanged -= GroupViewModel_CollectionChanged;

                if (Children != null)
                {
                    // Each child is disposed before the list is cleared, matching the Remove and
                    // Reset handling above.
                    foreach (AssetViewModel avm in Children)
                    {
                        if (avm != null)
                            avm.Dispose();
                    }
                    Children.Clear();
                }
            }
            // The base class is called whether or not disposing is true.
            base.Dispose(disposing);
        }
    }
}
