/*
 * Keeps the selected effect preset in this tree group in step with the values shown in a property
 * panel, in both directions. When the user selects an effect asset, its stored preset values are
 * written into the panel's long properties as one undo step. When the panel or its model changes,
 * SetSelectionItem selects whichever preset now matches the panel. The _isSettingSelection flag is
 * raised around each selection change made by this class, so the selection handler ignores those
 * changes and does not write presets back. InitializeCategory subscribes the children's selection
 * events and Dispose removes them, and a panel must be assigned through
 * PropertyEffectItemViewModel before a selection can apply a preset.
 */
using SelleVan.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Collections;
using SelleVan.AssetsManager;
using SelleVan.Editing;
using MotionTracker.EditingView;


namespace MotionTracker.EditingUI
{
    public class TrackerGroupViewModel : StaticGroupViewModel 
    {
        public TrackerGroupViewModel(StaticGroup group, TreeViewItemViewModel parent = null)
            : base(group, parent)
        { }



        /// <summary>
        /// The property panel whose model's PropertyChanged this group listens to. While it is
        /// null, SetSelectionItem and the preset write both do nothing.
        /// </summary>
        PropertyEffectItemViewModel _propertyEffectItemVM;

        /// <summary>
        /// The last effect asset the user selected. Only Asset_IsSelectedChanged sets it;
        /// SetSelectionItem never does.
        /// </summary>
        EffectAssetViewModel _currentEffectVM;

        /// <summary>
        /// True while this class changes IsSelected itself, so that Asset_IsSelectedChanged does
        /// not treat those changes as user picks.
        /// </summary>
        bool _isSettingSelection = false;
        public PropertyEffectItemViewModel PropertyEffectItemViewModel
        {
            get
            {

                return _propertyEffectItemVM;

            }
            // Moves the PropertyChanged subscription from the old model to the new one before
            // re-syncing the selection, so only the current panel's model drives
            // effect_PropertyChanged.
            set

            {
                if (_propertyEffectItemVM != null)
                {
                    _propertyEffectItemVM.Model.PropertyChanged -= effect_PropertyChanged;

                }

                _propertyEffectItemVM = value;

                _propertyEffectItemVM.Model.PropertyChanged += effect_PropertyChanged;


                _isSettingSelection = true;

                SetSelectionItem();

                _isSettingSelection = false;

                OnPropertyChanged();


            }

        }


        /// <summary>
        /// Re-syncs the selection once the view has loaded, with the flag raised so the handler
        /// ignores the change.
        /// </summary>
        public void OnLoaded()
        {
            _isSettingSelection = true;

            SetSelectionItem();

            _isSettingSelection = false;

        }

        public EffectAssetViewModel CurrentEffectViewModel
        {
            get { return _currentEffectVM; }


            private set
            { 

                _currentEffectVM = value;

            }

        }
        /// <summary>
        /// Clears every selection, then selects the first effect asset whose preset values equal
        /// the panel's long property values in the same order. Nothing stays selected if the panel
        /// is hidden or no preset matches. For example, a preset with entries {0: 3, 1: 7} becomes
        /// [3, 7], which matches a panel whose long properties read 3 then 7 but not 7 then 3.
        /// </summary>
        public void SetSelectionItem()
        {
            if (_propertyEffectItemVM == null)
                return;

            foreach (TreeViewItemViewModel item in Children)
            {
                EffectAssetViewModel effectAssetVm = item as EffectAssetViewModel;
                if (effectAssetVm != null)
                {
                    effectAssetVm.IsSelected = false;
                }
            }

            // A hidden panel leaves every asset deselected.
            if (!_propertyEffectItemVM.IsVisible)
                return;

            foreach (TreeViewItemViewModel item in Children)
            {
                EffectAssetViewModel effectAssetVm = item as EffectAssetViewModel;
                if (effectAssetVm != null)
                {
                    effectAssetVm.IsSelected = false;

                    var effect = effectAssetVm.Model as SpecialEffect;

                    if (effect == null)
                        continue;

                    IList<long> presetPropertySet = new List<long>();

                    // Keys 0 to Count-1 are probed in order. An entry whose key falls outside that
                    // range is left out, so the list can be shorter than the set.
                    for (int i = 0; i < effect.PropertySet.Count; i++)
                    {
                        Object valueTemp;

                        if (effect.PropertySet.TryGetValue(i, out valueTemp))
                        {
                            int presetValue = Convert.ToInt32(valueTemp);

                            presetPropertySet.Add(presetValue);
                        }

                    }
                    // Only LongPropertyViewModel children count here; other property kinds are
                    // skipped and take no position in the list.
                    IList<long> currentPropertySet = new List<long>();

                    foreach (PropertyBaseViewModel proBaseVm in _propertyEffectItemVM.Children)
                    {
                        if (proBaseVm != null)
                        {
                            var longPropertyViewModel = proBaseVm as LongPropertyViewModel;
                            if (longPropertyViewModel != null)
                            {
                                var ltValue = (long)longPropertyViewModel.Value;

                                currentPropertySet.Add(ltValue);
                            }

                        }


                    }

                    // The first match ends the search, so at most one asset is selected.
                    if (presetPropertySet.Count == currentPropertySet.Count && presetPropertySet.SequenceEqual(currentPropertySet))
                    {

                        effectAssetVm.IsSelected = true;

                        return;
                    }


                }
            }
        }
        /// <summary>
        /// Clears each effect asset's selection before subscribing, so the clearing never reaches
        /// the handler. Each call adds another subscription, while Dispose removes one per child.
        /// </summary>
        public void InitializeCategory()
        {

            foreach (TreeViewItemViewModel item in Children)
            {
                EffectAssetViewModel effectAssetVm = item as EffectAssetViewModel;
                if (effectAssetVm != null)
                {
                    effectAssetVm.IsSelected = false;

                    effectAssetVm.IsSelectedChanged += this.Asset_IsSelectedChanged;
                }
            }

        }

     





        /// <summary>
        /// Applies a newly selected effect asset's preset to the panel. It acts only on a
        /// false-to-true change made by the user; deselections and flagged changes do nothing.
        /// </summary>
        internal void Asset_IsSelectedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // A GraphicsAssetViewModel sender only reveals the panel and stops here, before the
            // flag check.
            if (sender is GraphicsAssetViewModel)
            {

                int count = _propertyEffectItemVM.Children.Count;

                if (!_propertyEffectItemVM.IsVisible)
                    _propertyEffectItemVM.IsVisible = true;

                return;

            }

            if (_isSettingSelection)
                return;

            var bOldValue = (bool) e.OldValue;

            var bNewValue = (bool) e.NewValue;

            if (!bOldValue && bNewValue)
            {
                var effectAssetVm = sender as EffectAssetViewModel;

               

                if (effectAssetVm != null)
                {
                    // Recorded even when no panel is attached yet.
                    CurrentEffectViewModel = effectAssetVm;

                    if (_propertyEffectItemVM == null)
                        return;    

                    var effect = effectAssetVm.Model as SpecialEffect;

                    if(effect == null)
                        return;

                    // Built the same way as in SetSelectionItem.
                    IList<long> presetPropertySet = new List<long>();

                    for (int i = 0; i < effect.PropertySet.Count; i++)
                    {
                        Object valueTemp;

                        if (effect.PropertySet.TryGetValue(i, out valueTemp))
                        {
                            int presetValue = Convert.ToInt32(valueTemp);

                            presetPropertySet.Add(presetValue);
                        }

                    }
                
                    // Presets are applied by position, so the panel must have exactly as many
                    // children as the preset has values. Otherwise nothing changes and no undo
                    // step is opened; for example, a two-value preset is applied only to a
                    // two-child panel.
                    int propertyPanelItemViewCount = _propertyEffectItemVM.Children.Count;

                    if (propertyPanelItemViewCount != presetPropertySet.Count)
                        return;

                   // While the flag is raised, any selection change raised during the writes
                   // returns early. Every write below goes into a single undo step.
                   _isSettingSelection = true;
                
                (EditingSolution.Manager.CurrentItem.Movie as Timeline).UndoHistory.Start("Change effect property", EditingViewSolution.OnTimelineChanged);

                for (int i = 0; i < propertyPanelItemViewCount; i++)
                {

                    // Child i takes preset value i. A child that is not a LongPropertyViewModel
                    // keeps its value, and its preset value is skipped.
                    var proBaseVm = _propertyEffectItemVM.Children[i] as PropertyBaseViewModel;
                    if (proBaseVm != null)
                    {
                        var longPropertyViewModel = proBaseVm as LongPropertyViewModel;

                        if (longPropertyViewModel != null)
                        {
                            // isPartOfAction is raised only around this one write.
                            longPropertyViewModel.isPartOfAction = true;

                            var ltValue = presetPropertySet[i];
                            longPropertyViewModel.Value = (int)ltValue;

                            longPropertyViewModel.isPartOfAction = false;
                        }
                    }


                }
                    // The panel is revealed before the undo step is committed and the flag is
                    // cleared.
                    if (!_propertyEffectItemVM.IsVisible)
                        _propertyEffectItemVM.IsVisible = true;

                    (EditingSolution.Manager.CurrentItem.Movie as Timeline).UndoHistory.Commit();

                    _isSettingSelection = false;

                }

            }

        }


        /// <summary>
        /// Unsubscribes the handler from the effect assets now in Children before the base disposal
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (TreeViewItemViewModel item in Children)
                {
                    EffectAssetViewModel effectAssetVm = item as EffectAssetViewModel;
                    if (effectAssetVm != null)
                    {
                        effectAssetVm.IsSelectedChanged -= this.Asset_IsSelectedChanged;
                    }
                }
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Reacts to the panel model. Becoming visible or changing an effect property re-syncs the
        /// selection, and becoming hidden deselects every selected effect asset.
        /// </summary>
        private void effect_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            switch (e.PropertyName)
            {
                case "IsVisible":
                    {
                        if (_propertyEffectItemVM.Model is EffectItemViewModel)
                        {
                            var effectItembase = _propertyEffectItemVM.Model as EffectItemViewModel;

                            if (effectItembase.IsVisible)
                            {

                                bool isAnySelection = this.Children.Any(item => item is EffectAssetViewModel && (item as EffectAssetViewModel).IsSelected);

                                _isSettingSelection = true;

                                SetSelectionItem();

                                _isSettingSelection = false;


                            }
                            else
                            {
                                // These deselections run without the flag, but the selection
                                // handler ignores true-to-false changes, so no preset is written.
                                foreach (TreeViewItemViewModel item in Children)
                                {
                                    EffectAssetViewModel effectAssetVm = item as EffectAssetViewModel;
                                    if (effectAssetVm != null && effectAssetVm.IsSelected)
                                    {
                                        effectAssetVm.IsSelected = false;
                                    }
                                }


                            }
                        }
                    }
                    break;
                // Re-syncs only while the model is a visible EffectItemViewModel; otherwise the
                // change is ignored.
                case "IsEffectPropertyChanged":
                    {
                        if (_propertyEffectItemVM.Model is EffectItemViewModel && (_propertyEffectItemVM.Model as EffectItemViewModel).IsVisible)
                        {

                            bool isAnySelection = this.Children.Any(item => item is EffectAssetViewModel && (item as EffectAssetViewModel).IsSelected);

                            _isSettingSelection = true;

                            SetSelectionItem();

                            _isSettingSelection = false;

                        }
                    }
                    break;
                default:
                    break;

            }

        }

    }
    

}
