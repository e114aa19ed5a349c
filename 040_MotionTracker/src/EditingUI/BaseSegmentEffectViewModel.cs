/*
 * Drives a segment-effect panel. Choosing a SegmentEffectType shows only the matching effect items
 * in _VOSNextStepEffects, picks the selected item, and rebuilds the tree's children as property
 * view models for that item. The type setter stores the new value at once but posts the rest of
 * the work to the dispatcher. That posted work pushes the type to the parent track and to
 * _VOSNextStepEffects, refreshes the preview, and marks the project modified unless a segment
 * project is loading. OnLoaded takes the type from whichever item is already visible, and
 * OnSegmentEffectViewReady ends the loading phase so that later changes count as edits.
 */
using System;
using System.Windows;
using SelleVan.Common;
using SelleVan.Editing;
using System.Windows.Input;
using SelleVan.Utilities.UndoRedo;
using SelleVan.AssetsManager;
using MotionTracker.EditingView;
using MotionTracker.MTResources;
using System.Windows.Threading;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Subclasses can override OnLoaded, OnUnLoaded and RebuildCollections. The fields this class
    /// reads, such as _VOSNextStepEffects and _track, are protected so that subclasses can supply
    /// them.
    /// </summary>
    public class BaseSegmentEffectViewModel : TreeViewItemViewModel
    {
        #region Fields
        private string _title = string.Empty;
        protected SegmentEffectType _type;
        protected EffectItem _selEffectItem;
        protected TimelineViewModel _timeline;
        protected SegmentTrackingTrack _track;
        protected VOSNextStepEffects _VOSNextStepEffects;
        /// <summary>
        /// While true, the posted type change skips the analytics event. The flag is read when the
        /// dispatcher runs the posted item, not when the setter is called.
        /// </summary>
        protected bool _ignoreGaTrack;

        private string _effectName = string.Empty;

        #endregion
        #region Properties
        public BaseSegmentEffectViewModel():base(null)
        {
            
        }
        public string Title
        {
            get { return _title; }
            set { _title = value; OnPropertyChanged("Title"); }
        }
        public SegmentTrackingTrack ParentTrack
        {
            get { return _track; }
            set { _track = value; }
        }
        public string EffectName
        {
            get { return _effectName; }
            set { _effectName = value; OnPropertyChanged("EffectName"); }
        }
        /// <summary>
        /// A constant key; it is virtual so that subclasses can return their own.
        /// </summary>
        public virtual string GroupName
        {
            get { return "SegmentEffectGroup"; }
        }

        public SegmentEffectType SegmentEffectType
        {
            get { return _type; }
            set
            {
                // Setting the same type again does nothing: no posted work, no analytics event and
                // no change notification.
                if (_type != value)
                {
                    // _type is stored at once so that a later set compares against the latest
                    // choice; the rest of the change is posted to the dispatcher, and each posted
                    // item stores its own value again before using it.
                    _type = value;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        _type = value;
                        if (this.ParentTrack != null)
                        {
                            this.ParentTrack.ExtraEffectType = _type;
                        }
                        if (_VOSNextStepEffects != null)
                        {
                            _VOSNextStepEffects.SegmentEffectType = _type;
                        }
                        EffectName = SegmentEffectTypeToString(value);
                        if (_VOSNextStepEffects != null)
                        {
                            _selEffectItem = null;
                            // Each item whose NeeGuid maps to the current type is made visible,
                            // and all others are hidden. If several items match, the last one
                            // becomes _selEffectItem; if none match, it stays null and
                            // RebuildCollections leaves Children empty.
                            for (int i = 0; i < _VOSNextStepEffects.AllEffectItems.Count; i++)
                            {
                                EffectItem item = _VOSNextStepEffects.AllEffectItems[i];
                                if (SegmentEffectMapper.GetType(item.NeeGuid) == _type)
                                {
                                    item.IsVisible = true;

                                    if (!_ignoreGaTrack)
                                    {
                                        // Fires once for each matching item, with the localized
                                        // EffectName as the label.
                                        GAnalyticsHelper.Instance.TrackEvent("Level 2", "Segment_Effect", EffectName, "Effect screen");
                                    }

                                    _selEffectItem = item;
                                }
                                else
                                {
                                    item.IsVisible = false;
                                }
                            }

                            // The preview refresh and the rebuild only happen when
                            // _VOSNextStepEffects is set.
                            EditingViewSolution.EditViewModel.PreviewViewModel.Refresh();
                            RebuildCollections();
                        }
                        // Changes made while a segment project is being restored don't mark the
                        // project as modified; OnSegmentEffectViewReady ends that phase.
                        if (!ProjectManager.Instance.IsLoadingSegmentProject)
                        {
                            ProjectManager.Instance.IsProjectModified = true;
                        }

                        // Raised last, from the dispatcher, so listeners already see the updated
                        // parent track, visibility and children.
                        OnPropertyChanged("SegmentEffectType");
                    }));
                }
            }
        }

        public ICommand LoadedCommand
        {
            // A new command object is built on each get.
            get { return new DelegateCommand<object>(OnLoaded); }
        }

        public ICommand UnLoadedCommand
        {
            get { return new DelegateCommand<object>(OnUnLoaded); }
        }
        #endregion

        #region Methods

        #region Command
        protected virtual void OnLoaded(object sender)
        {
            if (_VOSNextStepEffects != null)
            {
                // Adopts the type of the item that is already visible. Because the setter ignores
                // an unchanged value, nothing is posted when that type equals the current one.
                EffectItem item = _VOSNextStepEffects.FindVisibleEffectItem();
                if (item != null)
                {
                    _ignoreGaTrack = true;
                    SegmentEffectType = SegmentEffectMapper.GetType(item.NeeGuid);
                    _ignoreGaTrack = false;
                }
            }

            // EffectName is set here synchronously from the type the setter stored at once, so the
            // label is right before any posted update runs.
            EffectName = SegmentEffectTypeToString(SegmentEffectType);
        }

        protected virtual void OnUnLoaded(object sender)
        {
        }
        #endregion

        #region Event handler

        #endregion

        #region Event invoke

        /// <summary>
        /// Note the view invoker should make sure it have erased the old result preview before it calls this method to restore segment project.
        /// </summary>
        public void OnSegmentEffectViewReady()
        {
            ProjectManager.Instance.IsLoadingSegmentProject = false;
        }
        #endregion

        /// <summary>
        /// Each child is disposed before the collection is emptied.
        /// </summary>
        private void ClearCollections()
        {
            foreach (TreeViewItemViewModel child in this.Children)
            {
                child.Dispose();
            }

            this.Children.Clear();
        }
        public string SegmentEffectTypeToString(SegmentEffectType segmentEffectType)
        {
            // Blank and any unlisted value share the default string.
            switch (segmentEffectType)
            {
                case SegmentEffectType.Pixilation:
                    return Strings.GetString("idsOriginal");
                case SegmentEffectType.Blur:
                    return Strings.GetString("EditingUI.Blur");
                case SegmentEffectType.Mosaic:
                    return Strings.GetString("EditingUI.Mosaic");
                case SegmentEffectType.Mask:
                    return Strings.GetString("idsImage");
                case SegmentEffectType.Color:
                    return Strings.GetString("AssetsManager.ArrangeByColorLabel");
                case SegmentEffectType.Blank:
                default:
                    return Strings.GetString("idsDesaturation");
            }
        }
        protected virtual void RebuildCollections()
        {
            // Old property view models are cleared even when nothing is selected, so a null
            // selection leaves an empty tree.
            ClearCollections();

            if (_selEffectItem == null)
            {
                return;
            }

            EffectItemViewModel itemVM = new EffectItemViewModel(_selEffectItem, this);
            if (itemVM.EffectProperty != null)
            {
                PropertyEffectItemViewModel propItemVM = null;

                // propItemVM is only the parent handed to each created property view model; it is
                // not itself added to Children.
                propItemVM = new PropertyEffectItemViewModel(itemVM, this, false);

                for (int i = 0; i < itemVM.EffectProperty.Properties.Count; i++)
                {
                    // The factory gets the effect ID and the property index. A null result means
                    // no view model for that property, and it is skipped.
                    PropertyBaseViewModel propVM = ViewModelCreater.CreateVOSPropertyViewModel(itemVM.ID, i, itemVM.EffectProperty.Properties[i], propItemVM);
                    if (propVM != null)
                    {
                        if (i == 1)
                        {
                            // The property at index 1 is hidden only for the VOSImage effect, and
                            // only when no ParentTrack is set.
                            if ((this.ParentTrack == null && itemVM.ID == EffectGuids.VOSImage))
                            {
                                propVM.IsVisible = false;
                            }
                        }

                        this.Children.Add(propVM);
                    }
                }
            }
        }

        #endregion
    }
}
