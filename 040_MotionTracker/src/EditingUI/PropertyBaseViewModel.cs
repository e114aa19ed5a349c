/*
 * Serves as the base for a tree row that shows one effect property. It holds the FXProperty model,
 * a display name localized through the engine's string table, a visibility flag and the History
 * used for undo. History is taken from the parent row when that parent is a
 * PropertyItemBaseViewModel; otherwise it stays null. The row re-raises every model
 * PropertyChanged under the same name so bindings on the view model refresh, and Dispose removes
 * that subscription. GetEffectPropertiesChangedAction builds the undo unit that derived setters
 * hand to History.Start.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Utilities;
using SelleVan.Utilities.UndoRedo;
using System.Windows.Controls.Primitives;
using SelleVan.Movie.Interface;
using SelleVan.AssetsManager;
using MotionTracker.EditingView;

namespace MotionTracker.EditingUI
{
    public abstract class PropertyBaseViewModel : TreeViewItemViewModel
    {
        protected string _propertyName = "";
        protected readonly FXProperty model;
        private bool _isVisible = true;
        /// <summary>
        /// Set by callers that group several property writes into one History transaction; derived
        /// setters then skip their own Start and Commit.
        /// </summary>
        public bool isPartOfAction;
        protected History history;

        public PropertyBaseViewModel(TreeViewItemViewModel parent)
            : base(parent)
        {
            if (parent is PropertyItemBaseViewModel)
            {
                history = ((PropertyItemBaseViewModel)parent).History;
            }
        }

        public PropertyBaseViewModel(FXProperty model, TreeViewItemViewModel parent)
            : this(parent)
        {
            this.model = model;
            // A null model name becomes empty. The loaded string replaces the key only when it is
            // non-empty, so a key with no translation is shown as is.
            _propertyName = (model.Name == null) ? "" : model.Name;
            string loadName = EditingSolution.EngineManager.LoadString(_propertyName); 
            if (loadName.Length > 0)
            {
                _propertyName = loadName;
            }

            // Paired with the removal in Dispose; until the row is disposed, the model keeps a
            // reference to it through this handler.
            this.model.PropertyChanged += new PropertyChangedEventHandler(PropertyPropertyChanged);
        }

        public virtual string Name
        {
            get
            {
                return _propertyName;
            }
            set
            {
                if (_propertyName != value)
                {
                    _propertyName = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        public virtual bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    OnPropertyChanged("IsVisible");
                }
            }
        }

        public History History
        {
            get
            {
                return history;
            }
            protected set
            {
                history = value;
            }
        }

        /// <summary>
        /// Each read creates a new command wrapping the overridable handler, so derived rows change
        /// behavior by overriding OnDataTypeUILoaded.
        /// </summary>
        public ICommand LoadedCommand
        {
            get
            {
                return new DelegateCommand<Object>(OnDataTypeUILoaded);
            }
        }

        public ICommand UnLoadedCommand
        {
            get
            {
                return new DelegateCommand<Object>(OnDataTypeUIUnLoaded);
            }
        }

        public bool IsKeyFrameChecked
        {
            get
            {
                return false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (model != null)
                {
                    // Removing a newly built delegate works because delegate equality compares the
                    // target object and the method.
                    model.PropertyChanged -= new PropertyChangedEventHandler(PropertyPropertyChanged);
                }
            }
            base.Dispose(disposing);
        }

        public virtual void OnTimelineFormatChanged(String formatName)
        {

        }

        protected virtual void OnDataTypeUILoaded(Object sender)
        {
        }

        protected virtual void OnDataTypeUIUnLoaded(object sender)
        {
        }

        protected virtual void PropertyPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }

        /// <summary>
        /// Returns null for a property under an effect whose asset type is BackgroundVideo, so
        /// History.Start then gets no undo action. Otherwise the action calls
        /// EditingViewSolution.OnEffectPropertiesChanged over the parent model's span; for example,
        /// start 2 with duration 3 gives a range beginning at 2 lasting 3. The parent must be a
        /// PropertyItemBaseViewModel, or the cast throws.
        /// </summary>
        internal ActionUndoUnit<TimelineRange> GetEffectPropertiesChangedAction()
        {
            if (this.FindParent<PropertyEffectItemViewModel>() != null && this.FindParent<PropertyEffectItemViewModel>().AssetType == AssetType.BackgroundVideo)
            {
                return null;
            }
            return new ActionUndoUnit<TimelineRange>(EditingViewSolution.OnEffectPropertiesChanged,
                                          new TimelineRange(((PropertyItemBaseViewModel)this.Parent).Model.StartTime, ((PropertyItemBaseViewModel)this.Parent).Model.Duration));
        }
        protected void NotifyStartPropertyChange()
        {
        }

        /// <summary>
        /// Derived overrides call this first, so they can rely on the sender being a ValueEditor;
        /// any other sender raises NotSupportedException.
        /// </summary>
        protected virtual void OnPreValueEdit(Object sender, RoutedEventArgs e)
        {
            if (!(sender is ValueEditor))
            {
                throw new NotSupportedException("sender must be ValueEditor control!");
            }
        }

        /// <summary>
        /// Same guard for toggle buttons: overrides may cast the sender to ToggleButton after this
        /// returns.
        /// </summary>
        protected virtual void toggleButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ToggleButton))
            {
                throw new NotSupportedException("sender must be ToggleButton control!");
            }
        }

        protected virtual void toggleStatusButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ToggleButton))
            {
                throw new NotSupportedException("sender must be ToggleButton control!");
            }
        }
    }
}
