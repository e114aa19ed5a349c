/*
 * Presents one effect as a node in the property tree, wrapping an EffectItemViewModel and exposing
 * its visibility, expansion, keyframe and type flags. The constructor rejects any other model and
 * subscribes to the model's PropertyChanged. Unless addChildren is false, it builds the children:
 * either the single wrapper from ViewModelCreater.NeedWrapEffectToProperty or one property view
 * model for each entry in the effect's property list. Model notifications are forwarded under this
 * node's names, and Dispose unsubscribes and disposes the children.
 */
using MotionTracker.EditingView;
using SelleVan.AssetsManager;
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.EffectProperties.Interface;
using SelleVan.Utilities.UndoRedo;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace MotionTracker.EditingUI
{
    public class PropertyEffectItemViewModel : PropertyItemBaseViewModel
    {
        private ObservableCollection<TreeViewItemViewModel> _keyFrameChildren;

        public PropertyEffectItemViewModel(VisualItemViewModel model, TreeViewItemViewModel parent, bool addChildren = true)
            : base(model, parent)
        {
            // Every getter below casts model to EffectItemViewModel, and this check guarantees
            // that the cast succeeds.
            if (!(model is EffectItemViewModel))
            {
                throw new NotSupportedException("Create PropertyEffectItemViewModel from EffectItemViewModel Only.");
            }

            // Removed in Dispose; until the node is disposed, the model keeps a reference to this
            // handler.
            this.model.PropertyChanged += OnEffectItemViewModelPropertyChanged;
            this._keyFrameChildren = new ObservableCollection<TreeViewItemViewModel>();
            if (addChildren)
            {
                // A non-null wrapper replaces the per-property children entirely.
                var specialProperty = ViewModelCreater.NeedWrapEffectToProperty(model as EffectItemViewModel, this);
                if (specialProperty != null)
                {
                    this.Children.Add(specialProperty);
                }
                else
                {
                    if (((EffectItemViewModel)model).EffectProperty != null)
                    {
                        // The loop index is passed on as the property's position, and null results
                        // are skipped, so a child's position in Children can differ from its
                        // property index.
                        for (int index = 0; index < ((EffectItemViewModel)model).EffectProperty.Properties.Count; index++)
                        {
                            PropertyBaseViewModel property = ViewModelCreater.CreatePropertyViewModel(((EffectItemViewModel)model).ID, index, ((EffectItemViewModel)model).EffectProperty.Properties[index], this);
                            if (property != null)
                            {
                                this.Children.Add(property);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removal depends on the effect's parent: on an effect track the effect removes itself in
        /// Normal mode, and on a source item it detaches from that item; with any other parent
        /// nothing is removed.
        /// </summary>
        private void RemoveSelf()
        {
            if (model is EffectItemViewModel)
            {
                if (model.Parent is EffectTrackViewModel)
                {
                    this.model.RemoveItSelf(TrackOperateMode.Normal);
                }
                else if (model.Parent is SourceItemViewModel)
                {
                    ((EffectItemViewModel)model).RemoveSelfFromSourceItem();
                }
            }
        }

        /// <summary>
        /// Raises the four keyframe-related names again so that bindings re-query them; it is
        /// called when the model reports IsKeyFramePoint.
        /// </summary>
        internal void UpdataKeyFrameStatus()
        {
            this.OnPropertyChanged("IsLocateAtKeyFrame");
            this.OnPropertyChanged("IsCreateKeyFrameEnabled");
            this.OnPropertyChanged("CanMoveNextKeyFrame");
            this.OnPropertyChanged("CanMovePreviousKeyFrame");
        }

        public bool IsVisible
        {
            get
            {
                return ((EffectItemViewModel)this.model).IsVisible;
            }
            set
            {
                EffectItemViewModel effectItemViewModel = ((EffectItemViewModel)this.model);
                if (effectItemViewModel.IsVisible != value)
                {
                    // Tracking events fire only on a change from hidden to visible, and only for
                    // effects whose AutomationId is Blur or Mosaic.
                    if (value && !effectItemViewModel.IsVisible)
                    {
                        if (effectItemViewModel.AutomationId == "Blur")
                        {
                            GAnalyticsHelper.Instance.TrackEvent("Level 2", "Add blur effect");
                        }
                        else if (effectItemViewModel.AutomationId == "Mosaic")
                        {
                            GAnalyticsHelper.Instance.TrackEvent("Level 2", "Add mosaic effect");
                        }
                    }
                    effectItemViewModel.IsVisible = value;
                    // After the model changes, a PropertyValueChangeEvent is published with the
                    // data model, the name IsVisible, index -1 and the new value.
                    EditingSolution.GetEvent<PropertyValueChangeEvent>().Publish(new PropertyValueChangeEventArgs(this.model.DataModel, "IsVisible", -1, value));
                }
            }
        }

        public bool IsEffectTemplate
        {
            get { return ((EffectItemViewModel)this.model).IsEffectTemplate; }
        }

        public bool IsEnabled
        {
            get { return !((EffectItemViewModel)this.model).IsReadOnly; }
        }

        public bool IsBaseEffect
        {
            get { return ((EffectItemViewModel)this.model).IsBaseEffect; }
        }

        public bool IsKeyFrameSupport
        {
            get
            {
                // Keyframes are disabled for the tilt-shift effect.
                if (EffectGuids.IsTiltShift(((EffectItemViewModel)this.model).AssetID.EffectAsset.NeeGuid))
                    return false;

                return ((EffectItemViewModel)this.model).IsKeyFrameSupport;
            }
        }

        public AssetType AssetType
        {
            get { return ((EffectItemViewModel)this.model).AssetType; }
        }

        public EffectType EffectType
        {
            get { return ((EffectItemViewModel)this.model).EffectType; }
        }

        public InterpolateMethod SupportedInterpolateMethods
        {
            get { return ((EffectItemViewModel)this.model).SupportedInterpolateMethods; }
        }

        public bool IsKeyFrameLimited
        {
            get { return ((EffectItemViewModel)this.model).IsKeyFrameLimited; }
        }

        internal VisualItemViewModel Item
        {
            get
            {
                return this.model;
            }
        }

        /// <summary>
        /// The state is stored on the model; setting an equal value raises nothing.
        /// </summary>
        public override bool IsExpanded
        {
            get
            {
                return ((EffectItemViewModel)this.model).IsPropertyExpanded;
            }
            set
            {
                if (((EffectItemViewModel)this.model).IsPropertyExpanded != value)
                {
                    ((EffectItemViewModel)this.model).IsPropertyExpanded = value;
                    this.OnPropertyChanged("IsExpanded");
                }
            }
        }

        public Guid ID
        {
            get
            {
                return ((EffectItemViewModel)this.model).ID;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.model.PropertyChanged -= OnEffectItemViewModelPropertyChanged;
                if (this.Children != null)
                {
                    // foreach casts each child to PropertyBaseViewModel, so every child is
                    // expected to be one; null entries are skipped.
                    foreach (PropertyBaseViewModel p in this.Children)
                    {
                        if (p != null)
                        {
                            p.Dispose();
                        }
                    }
                }
            }
            base.Dispose(disposing);
        }

        private void OnEffectItemViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IsPropertyExpanded is raised as IsExpanded, IsKeyFramePoint fans out to the keyframe
            // names, and every other name is raised unchanged, which keeps pass-through getters
            // such as IsVisible current.
            switch (e.PropertyName)
            {
                case "IsPropertyExpanded":
                    this.OnPropertyChanged("IsExpanded");
                    break;
                case "IsKeyFramePoint":
                    this.UpdataKeyFrameStatus();
                    break;
                default:
                    this.OnPropertyChanged(e.PropertyName);
                    break;
            }
        }
    }
}
