/*
 * Wraps an EffectItem model for the timeline tree. Model properties pass straight through to the
 * model, and the model's actions are exposed as ICommand properties that the context menu binds
 * to. Each command pairs an action with a CanExecute check, and ContextMenu_Opened makes the
 * keyframe entries re-query those checks. Keyframe and visibility edits are bracketed by History
 * Start and Commit, so each one undoes as a single step. Whether the item counts as a master
 * effect depends only on whether its parent is a VisualItemViewModel, and double-click, deletion
 * and property display branch on that. Magnet indicators are shown or hidden on every object in
 * _magnetItems.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Shapes;
using SelleVan.Common;
using SelleVan.Editing;
using SelleVan.Movie.Interface;
using SelleVan.AssetsManager;
using SelleVan.EffectProperties.Interface;
using MotionTracker.EditingView;
using System.Windows.Controls;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// Clip or Effect with arbitrary nesting depth
    /// </summary>
    public class EffectItemViewModel : VisualItemViewModel
    {
        /// <summary>
        /// The keyframes submenu built by InitContextMenu, kept so that ContextMenu_Opened can
        /// refresh its entries each time the menu opens.
        /// </summary>
        protected MenuItemSource _keyframesMenu;
        /// <summary>
        /// Reset to false at the start of every left mouse press on the effect view.
        /// </summary>
        protected bool _isNeedMouseUp;
        /// <summary>
        /// Objects whose magnet indicators DoShowKeyFrameMagnet and DoHideKeyFrameMagnet toggle;
        /// while null, both methods do nothing.
        /// </summary>
        protected List<IMagneticObject<long>> _magnetItems;
        /// <summary>
        /// The position handed to each indicator when DoShowKeyFrameMagnet shows it.
        /// </summary>
        protected long _magnetPosition;

        /// <summary>
        /// The item goes to the base class; the wrappers below read it back through _model cast to
        /// EffectItem.
        /// </summary>
        public EffectItemViewModel(EffectItem item, TreeViewItemViewModel parent)
            : base(item, parent)
        {
        }

        #region ICommand

        //Double click selected value handle
        public ICommand IDoubleClickCommand
        {
            // A new command object is created on every read; it always reports that it can execute
            // and forwards to OnDoubleClick.
            get { return new DoubleClickCommand(this); }
        }

        public ICommand IDeleteEffectCommand
        {
            get
            {
                // Every read builds a new DelegateCommand. The context menu keeps the instance it
                // read in InitContextMenu, and that is the instance ContextMenu_Opened refreshes.
                return new DelegateCommand<object>((param) => this.DeleteEffect(),
                                                   (param) => this.CanDeleteEffect());
            }
        }

        public ICommand ISetKeyframeCommand
        {
            get
            {
                // SetKeyframe checks CanSetKeyframe again before acting, so the guard also holds
                // when the command is executed directly.
                return new DelegateCommand<object>((param) => this.SetKeyframe(),
                                                   (param) => this.CanSetKeyframe());
            }
        }

        public ICommand ISelectKeyframeCommand
        {
            get
            {
                return new DelegateCommand<object>((param) => this.SelectKeyframe(),
                                                   (param) => this.CanSelectKeyframe());
            }
        }

        public ICommand ISelectAllKeyframesCommand
        {
            get
            {
                return new DelegateCommand<object>((param) => this.SelectAllKeyframes(),
                                                   (param) => this.CanSelectAllKeyframes());
            }
        }

        public ICommand IGoPreviousKeyframeCommand
        {
            get
            {
                return new DelegateCommand<object>((param) => this.GoPreviousKeyframe(),
                                                   (param) => this.CanGoPreviousKeyframe());
            }
        }

        public ICommand IGoNextKeyframeCommand
        {
            get
            {
                return new DelegateCommand<object>((param) => this.GoNextKeyframe(),
                                                   (param) => this.CanGoNextKeyframe());
            }
        }

        public ICommand IDeleteKeyframeCommand
        {
            get
            {
                return new DelegateCommand<object>((param) => this.DeleteKeyframe(),
                                                   (param) => this.CanDeleteKeyframe());
            }
        }

        public ICommand IDeleteAllKeyframesCommand
        {
            get
            {
                return new DelegateCommand<object>((param) => this.DeleteAllKeyframes(),
                                                   (param) => this.CanDeleteAllKeyframes());
            }
        }

        public EffectTrackViewModel ParentEffectTrack
        {
            get
            {
                // Walks up the parents on each read; the result is not cached.
                return FindParent<EffectTrackViewModel>();
            }
        }

        public override void RemoveItSelf(TrackOperateMode mode)
        {
            (_model as EffectItem).RemoveSelf();
            // The model removes itself first, and then the base removes this view model using the
            // given mode.
            base.RemoveItSelf(mode);
        }

        public new void RemoveItSelf()
        {
            // Declared with new, so it hides the override instead of replacing it. It only runs
            // the base removal with NONE and does not call the model's RemoveSelf.
            base.RemoveItSelf(TrackOperateMode.NONE);
        }

        #endregion

        #region events

        protected virtual void KetFrameProperties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Replace and Move actions are written to the error trace; Add, Remove, Reset and any
            // other action change nothing.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    int itemcount = e.NewItems.Count;
                    break;

                case NotifyCollectionChangedAction.Remove:
                    break;

                case NotifyCollectionChangedAction.Replace:
                    NVTrace.ErrorOutput("[EffectItemViewModel] KetFrameProperties NotifyCollectionChangedAction.Replace");
                    break;

                case NotifyCollectionChangedAction.Move:
                    NVTrace.ErrorOutput("[EffectItemViewModel] KetFrameProperties NotifyCollectionChangedAction.Move");
                    break;

                case NotifyCollectionChangedAction.Reset:
                    break;

                default:
                    break;
            }
        }

        #region keyframe interface
        //添加到底层完成
        internal void PasteKeyFrams(IDictionary<EffectItem, IList<KeyFrame>> copyKeyframes)
        {
            (_model as EffectItem).PasteKeyframes(copyKeyframes);
        }

        internal bool CanPasteKeyFrames(IDictionary<EffectItem, IList<KeyFrame>> copyKeyframes)
        {
            // The check against the copied map of effect to keyframes is left entirely to the
            // model.
            return (_model as EffectItem).CanPasteKeyframes(copyKeyframes);
        }

        internal void RemoveSelectedKeyFrames()
        {
        }

        internal void RemoveAllKeyFrames()
        {
        }

        internal IDictionary<EffectItem, IList<KeyFrame>> GetSelectedKeyFrames()
        {
            return null;
        }
        //创建关键帧
        public void CreateKeyFrame()
        {
            TimelineViewModel parent = GetRootElement() as TimelineViewModel;
            // The keyframe time is relative to the effect: root playhead minus this item's start.
            // For example, a playhead at 5000 with a start of 2000 gives 3000.
            long time = parent.CurrentTime - base.StartTime;
            CreateKeyFrame(time);
        }

        public void CreateKeyFrame(long time)
        {
            // Start and Commit bracket the model call so that the new keyframe undoes as one named
            // step.
            History.Start("UndoUnit_CreateKeyFrame");//添加到撤消历史
            (_model as EffectItem).CreateKeyFrame(time);
            History.Commit();
        }

        public void RemoveKeyFrame()
        {
        }

        public void RemoveKeyFrame(KeyFrame keyframe)
        {
        }
        #endregion

        public void RemoveSelfFromSourceItem()
        {
            (FindParent<SourceItemViewModel>()).RemoveCustomEffectItem(_model as EffectItem);
        }
        #endregion

        public void UpdateEffectPropery()
        {
            EffectItem item = _model as EffectItem;
            // Only an EffectItem model is asked to re-evaluate itself at the current time; any
            // other model is skipped silently.
            if (item != null)
                item.OnCurrentTimeChanged();
        }

        internal List<KeyFrame> GetSelectedKeyFramesInteral()
        {
            return null;
        }
        internal List<KeyFrame> GetKeyFramesInteral()
        {
            return null;
        }

        #region Private voids

        private void DeleteEffect()
        {
            // Deletion runs through the shared timeline command, which acts on the timeline's
            // current selection, and only when that command allows it.
            if (TimelineCommands.DeleteItemsCommand.CanExecute(null))
            {
                TimelineCommands.DeleteItemsCommand.Execute(null);
            }
        }

        private bool CanDeleteEffect()
        {
            // A master effect follows the timeline command's own check; any other effect can be
            // deleted unless it is a base effect.
            if (IsMasterEffectItem)
            {
                return TimelineCommands.DeleteItemsCommand.CanExecute(null);
            }

            return !this.IsBaseEffect;
        }

        protected override bool CanAddToFavorites()
        {
            EffectItem effect = _model as EffectItem;
            // The pillar-box filler effect can never be added to favorites; any other effect can
            // be added unless it is read-only.
            if (effect is EffectItem && (_model as EffectItem).NeeGuid == EffectGuids.PillarBoxFiller)
            {
                return false;
            }
            if(effect != null && !effect.IsReadOnly)
                return true;

            return false;
        }

        private void SetKeyframe()
        {
            if (CanSetKeyframe())
            {
                // The time is relative to the item; CurrentTime falls back to 0 when there is no
                // timeline ancestor.
                CreateKeyFrame(CurrentTime - StartTime);
            }
        }

        private bool CanSetKeyframe()
        {
            if (!IsKeyFrameEnable)
            {
                return false;
            }

            if (IsSelected)
            {
                return false;
            }
            else
            {
                return false;
            }
        }

        private void SelectKeyframe()
        {
        }

        private bool CanSelectKeyframe()
        {
            return false;
        }

        private void SelectAllKeyframes()
        {
        }

        private bool CanSelectAllKeyframes()
        {
            return false;
        }

        private void GoPreviousKeyframe()
        {
        }

        private bool CanGoPreviousKeyframe()
        {
            return false;
        }

        private void GoNextKeyframe()
        {
        }
        private bool CanGoNextKeyframe()
        {
            return false;
        }

        private void DeleteKeyframe()
        {
            // The removal is bracketed as one undo step.
            History.Start("Delete key frames");
            RemoveSelectedKeyFrames();
            History.Commit();
        }
        private bool CanDeleteKeyframe()
        {
            return false;
        }

        private void DeleteAllKeyframes()
        {
            // The removal of every keyframe is bracketed as one undo step.
            History.Start("Delete all key frames");
            RemoveAllKeyFrames();
            History.Commit();
        }

        private bool CanDeleteAllKeyframes()
        {
            return false;
        }
        #endregion

        #region CommandFuntion
        /// <summary>
        /// First publishes a request to show this item's data on the timeline. Next, it may move
        /// the shown time so that it falls inside the relevant span. Last, it either expands this
        /// effect inside its source item or publishes a request to show the effect's properties.
        /// </summary>
        private void OnDoubleClick()
        {
            //BUG:15161 - UTE: With transition selected , time shows empty when double clicked on text .
            ItemActionEventArgs action = new ItemActionEventArgs(ItemAction.DisplayTimeLine, DataModel);
            EditingSolution.GetEvent<ItemActionEvent>().Publish(action);

            //BUG:15703 - Default frame more than one frame
            TimelineViewModel tm = FindParent<TimelineViewModel>();
            if (tm != null)
            {
                // For a master effect the span is the item's own range; for a child effect it is
                // the range of the parent source item. If neither applies, both values stay 0.
                long startTime = 0;
                long endTime = 0;
                if (IsMasterEffectItem)
                {
                    startTime = StartTime;
                    endTime = StartTime + Duration;
                }
                else
                {
                    SourceItemViewModel SourceItem = Parent as SourceItemViewModel;
                    if (SourceItem != null)
                    {
                        startTime = SourceItem.StartTime;
                        endTime = SourceItem.StartTime + SourceItem.Duration;
                    }
                }

                // An empty span, including the 0 to 0 fallback, skips the time change.
                if (startTime < endTime)
                {
                    // Both ends are inclusive. With a span from 1000 to 3000, a playhead at 3000
                    // stays put, while 3001 publishes an event carrying the current time and the
                    // span start 1000.
                    if (tm.CurrentTime < startTime || tm.CurrentTime > endTime)
                    {
                        MovieTimeShowChangedEventArgs args = new MovieTimeShowChangedEventArgs(CurrentTime, startTime);
                        EditingSolution.GetEvent<MovieTimeShowChangedEvent>().Publish(args);
                    }
                }
            }
            
            // A non-master effect whose parent is not a SourceItemViewModel gets neither the
            // expand nor the property display.
            if (!IsMasterEffectItem)
            {
                SourceItemViewModel SourceItem = Parent as SourceItemViewModel;
                if (SourceItem != null)
                {
                    SourceItem.ExpandEffect(this);
                    return;
                }
            }
            else
            {
                PropertyActionEventArgs args1 = new PropertyActionEventArgs(PropertyAction.ShowEffect, this);
                EditingSolution.GetEvent<PropertyActionEvent>().Publish(args1);
            }
        }
        #endregion

        /// <summary>
        /// The context menu holds the Remove entry, bound to the delete command, and the keyframes' entries,
        /// which ContextMenu_Opened refreshes.
        /// </summary>
        protected override void InitContextMenu()
            {
                // Remove
                this.MenuActions.Add(new MenuItemSource(ClipMenuStringDelete, 
                    IDeleteEffectCommand, 
                        false));
                // The Remove entry is added to MenuActions before this submenu, so it appears
                // above it.
                _keyframesMenu = new MenuItemSource(ClipMenuStringKeyframes);
                _keyframesMenu.Items.Add(new MenuItemSource(ClipMenuStringSetKeyframe, ISetKeyframeCommand));
                _keyframesMenu.Items.Add(new MenuItemSource(ClipMenuStringSelectKeyframe, ISelectKeyframeCommand));
                _keyframesMenu.Items.Add(new MenuItemSource(ClipMenuStringSelectAllKeyframes, ISelectAllKeyframesCommand));
                _keyframesMenu.Items.Add(new MenuItemSource(ClipMenuStringGoPrevioustKeyframe, IGoPreviousKeyframeCommand));
                _keyframesMenu.Items.Add(new MenuItemSource(ClipMenuStringGoNextKeyframe, IGoNextKeyframeCommand));
                _keyframesMenu.Items.Add(new MenuItemSource(ClipMenuStringDeletetKeyframe, IDeleteKeyframeCommand));
                _keyframesMenu.Items.Add(new MenuItemSource(ClipMenuStringDeleteAllKeyframes, IDeleteAllKeyframesCommand));
                this.MenuActions.Add(_keyframesMenu);
            }

        protected override void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            base.ContextMenu_Opened(sender, e);

            // When the menu opens, each keyframe entry backed by a DelegateCommand<object> raises
            // CanExecuteChanged, so WPF re-reads its enabled state from the current model.
            if (_keyframesMenu != null && _keyframesMenu.Items.Count > 0)
            {
                foreach (MenuItemSource menuSource in _keyframesMenu.Items)
                {
                    if (menuSource != null)
                    {
                        DelegateCommand<Object> cmd = menuSource.Command as DelegateCommand<Object>;
                        if (cmd != null)
                        {
                            cmd.RaiseCanExecuteChanged();
                        }
                    }
                }
            }
        }

        private void keyframe_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the IsSelected property reaches the selection hook.
            if (e.PropertyName.Equals("IsSelected"))
            {
                OnKeyframeSelectionChanged();
            }
        }

        /// <summary>
        /// A virtual hook for subclasses; here it does nothing.
        /// </summary>
        protected virtual void OnKeyframeSelectionChanged()
        {
        }

        protected override void OnLoaded(object sender)
        {
            base.OnLoaded(sender);
        }

        #region keyframe event
        protected void MasterEffectView_PreviewMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.OriginalSource is Rectangle)
            {
                if ((e.OriginalSource as FrameworkElement).Name == "KeyFrameThumbRectangle")
                {
                   

                }
            }
        }

        private void MasterEffectView_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void MasterEffectView_PreviewMouseMove(object sender, MouseEventArgs e)
        {
        }

        private void MasterEffectView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The flag is cleared before any checks, so it is already false on every path that
            // returns early.
            _isNeedMouseUp = false;
            TimelineViewModel timeline = FindParent<TimelineViewModel>();
            if (timeline != null && timeline.SelectedTool == ToolButtonValue.CURSOR)
            {
                // All of these must hold: the cursor tool is active, keyframes are enabled, the
                // item and its content are selected, and the press is a single click on the
                // keyframe thumb rectangle.
                if (IsKeyFrameEnable && IsSelected && IsSelectedContent 
                    && e.OriginalSource is Rectangle 
                    && (e.OriginalSource as FrameworkElement).Name == "KeyFrameThumbRectangle" && e.ClickCount == 1)
                {
                    FrameworkElement EffectView = sender as FrameworkElement;
                    FrameworkElement keyframePointControl = EffectView.FindChildByName("KeyFramePoint");
                    
                }
            }
        }

        #endregion

        protected override void OnUnLoaded(object sender)
        {
            base.OnUnLoaded(sender);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region public props

        /// <summary>
        /// Wrapper 
        /// </summary>
        public Guid ID
        {
            // This uses a direct cast, so a model that is not an EffectItem throws
            // InvalidCastException here. The as-casts elsewhere give null instead.
            get { return ((EffectItem)_model).NeeGuid; }
        }

        public PropertySet EffectProperty
        {
            get { return (_model as EffectItem).EffectProperty; }
        }

        public bool IsBaseEffect
        {
            get { return (_model as EffectItem).IsBasicEffect; }
        }

        public bool IsKeyFrameSupport
        {
            get { return (_model as EffectItem).IsKeyFrameSupport; }
        }

        public bool IsEffectTemplate
        {
            get { return false; }
        }

        public EffectType EffectType
        {
            get { return (_model as EffectItem).EffectType; }
        }

        public bool IsCustom
        {
            get { return (_model as EffectItem).IsCustom; }
        }

        public bool IsKeyFrameEnable
        {
            get { return (_model as EffectItem).IsKeyFrameEnable; }
        }

        public bool IsVisible
        {
            get { return (_model as EffectItem).IsVisible; }
            set
            {
                // Only a real change opens an undo step, which also carries
                // EditingViewSolution.OnTimelineChanged; assigning the current value records
                // nothing.
                if ((_model as EffectItem).IsVisible != value)
                {
                    History.Start("IsVisible", new Action(EditingViewSolution.OnTimelineChanged));
                    (_model as EffectItem).IsVisible = value;
                    History.Commit();
                }
            }
        }

        public InterpolateMethod SupportedInterpolateMethods
        {
            get { return (_model as EffectItem).SupportedInterpolateMethods; }
        }

        public InterpolateMethod InterpolateMethod
        {
            get { return (_model as EffectItem).InterpolateMethod; }
            set
            {
                // Assigning the current value is skipped. Unlike IsVisible, a change here is not
                // wrapped in a history step.
                if (value != this.InterpolateMethod)
                {
                    (_model as EffectItem).InterpolateMethod = value;
                }
            }
        }

        public bool IsKeyFramePoint
        {
            get { return (_model as EffectItem).IsKeyFramePoint; }
        }

        public bool IsKeyFrameLimited
        {
            get { return (_model as EffectItem).IsKeyFrameLimited; }
        }

        public bool IsPropertyExpanded
        {
            get { return (_model as EffectItem).IsPropertyExpanded; }
            set { (_model as EffectItem).IsPropertyExpanded = value; }
        }

        public bool IsReadOnly
        {
            get { return (_model as EffectItem).IsReadOnly; }
        }

        public long DoGetKeyFrameMagnetPosition(double pos)
        {
            return -1;
        }

        public void DoShowKeyFrameMagnet()
        {
            TimelineViewModel Timeline = FindParent<TimelineViewModel>();
            // Indicators are shown only when a timeline ancestor exists and its magnet option is
            // on.
            if (Timeline == null || !Timeline.IsMagnetSelected)
            {
                return;
            }

            if (_magnetItems != null)
            {
                foreach (IMagneticObject<long> item in _magnetItems)
                {
                    item.ShowMagnetIndicator(_magnetPosition, TimelineMagnetAction.Normal);
                }
            }
        }

        public void DoHideKeyFrameMagnet()
        {
            // Hiding does not check the magnet option, so indicators are cleared even after the
            // option has been turned off.
            if (_magnetItems != null)
            {
                foreach (IMagneticObject<long> item in _magnetItems)
                {
                    item.HideMagnetIndicator(TimelineMagnetAction.Normal);
                }
            }
        }

        internal override void SetSelectedContent(VisualItemViewModel selectedContent)
        {
            bool wasSelectedContent = IsSelectedContent;
            base.SetSelectedContent(selectedContent);
        }
        internal override void UnSetSelected()
        {
            bool wasSelectedContent = IsSelectedContent;
            base.UnSetSelected();
        }

        /// The run-time data which insides.
        protected VisualItemViewModel ParentItem
        {
            // Null whenever the parent is not a VisualItemViewModel, for example a track.
            get { return Parent as VisualItemViewModel; }
        }

        /// Indicates this is a master effect node.
        internal bool IsMasterEffectItem
        {
            get
            {
                // True when the item hangs directly under a non-item parent; effects nested inside
                // a source item are not master effects.
                return ParentItem == null;
            }
        }
        #endregion

        #region protected properties
        /// Holds the current time of scrub bar.
        protected long CurrentTime
        {
            get
            {
                // Falls back to 0 when no TimelineViewModel ancestor is found.
                TimelineViewModel parent = FindParent<TimelineViewModel>();
                if (parent != null)
                    return parent.CurrentTime;
                return 0;
            }
        }
        #endregion

        #region Command class
        private class DoubleClickCommand : ViewModelCommandBase<EffectItemViewModel>
        {
            public DoubleClickCommand(EffectItemViewModel viewModel)
                : base(viewModel, true)
            { }
            public override bool CanExecuteExternal(object parameter)
            {
                return true;
            }

            public override void Execute(object parameter)
            {
                // Executing the command only forwards to the owning view model's OnDoubleClick.
                viewModel.OnDoubleClick();
            }

        }
        #endregion
    }
}
