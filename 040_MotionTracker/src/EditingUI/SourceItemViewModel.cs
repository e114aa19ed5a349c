using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using SelleVan.Common;
using SelleVan.Editing;
using MotionTracker.MTResources;

namespace MotionTracker.EditingUI
{
    /// <summary>
    /// The view model of a source item on the timeline (a video, audio or picture clip): the view
    /// models of its fade-in and fade-out transitions, its linked audio/video item, its custom
    /// effects (its child view models) and their key frames, and its neighbours on the track.
    /// </summary>
    public abstract class SourceItemViewModel : VisualItemViewModel
    {
        protected MenuItemSource _linkedMenuItem;
        protected MenuItemSource _showKeyframeMenuItem;
        protected MenuItemSource _showWaveFormMenu;

        private TransitionItemViewModel _fadeInTransition;
        private TransitionItemViewModel _fadeOutTransition;
        private SourceItemViewModel _linkedItem;
        private ObservableCollection<EffectItemViewModel> _effectsViewList;
        private EditingToolAdorner _fadeInAdorner;
        private bool _isClipEffect;
        private ICommand _linkItemCommand;
        private ICommand _showKeyframeCommand;

        public SourceItemViewModel(SourceItem item, TreeViewItemViewModel parent)
            : base(item, parent)
        {
        }

        /// <summary>
        /// The text of the menu entry that unlinks the item from its linked item.
        /// </summary>
        public static string UnlinkCommandContent
        {
            get { return Strings.EditingUIClipMenuUnlink; }
        }

        private SourceItem SourceModel
        {
            get { return _model as SourceItem; }
        }

        /// <summary>
        /// Whether the item counts as video on the timeline (by its asset type).
        /// </summary>
        internal virtual bool IsVideoContent
        {
            get { return TimelineHelper.IsVideoContent(DataModel); }
        }

        #region Transitions

        /// <summary>
        /// The view model of the item's fade-in transition, or null when it has none.
        /// </summary>
        public TransitionItemViewModel FadeInTransition
        {
            get
            {
                _fadeInTransition = TransitionViewModelOf(SourceModel.FadeInTransition, _fadeInTransition);
                return _fadeInTransition;
            }
        }

        /// <summary>
        /// The view model of the item's fade-out transition, or null when it has none.
        /// </summary>
        public TransitionItemViewModel FadeOutTransition
        {
            get
            {
                _fadeOutTransition = TransitionViewModelOf(SourceModel.FadeOutTransition, _fadeOutTransition);
                return _fadeOutTransition;
            }
        }

        /// <summary>
        /// Puts the transition on the item, as its fade-in (FadeIn, Cross) or fade-out (FadeOut),
        /// as one undo step, and shows it on the track.
        /// </summary>
        internal void AddTransition(TransitionItem transition, TransitionType type)
        {
            if (transition == null)
            {
                return;
            }
            History.Start("Add transition");
            if (type == TransitionType.FadeOut)
            {
                SourceModel.FadeOutTransition = transition;
            }
            else
            {
                SourceModel.FadeInTransition = transition;
            }
            History.Commit();

            TrackViewModel track = ParentTrack;
            if (track != null)
            {
                track.AddTransitionItem(type == TransitionType.FadeOut ? FadeOutTransition : FadeInTransition);
            }
        }

        /// <summary>
        /// Takes the transition off the item (and off the track) as one undo step.
        /// </summary>
        internal void RemoveTransition(TransitionItemViewModel transition)
        {
            if (transition == null)
            {
                return;
            }
            TrackViewModel track = ParentTrack;
            if (track != null)
            {
                track.RemoveTransitionItem(transition);
            }
            History.Start("Remove transition");
            if (transition == _fadeInTransition || transition.DataModel == SourceModel.FadeInTransition)
            {
                SourceModel.FadeInTransition = null;
                _fadeInTransition = null;
            }
            else if (transition == _fadeOutTransition || transition.DataModel == SourceModel.FadeOutTransition)
            {
                SourceModel.FadeOutTransition = null;
                _fadeOutTransition = null;
            }
            History.Commit();
        }

        /// <summary>
        /// The marker shown where a dragged cross transition would land; made on first use over
        /// the item's view, hidden until the drag shows it.
        /// </summary>
        internal EditingToolAdorner FadeInAdorner
        {
            get
            {
                if (_fadeInAdorner == null && _view != null)
                {
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(_view);
                    if (layer != null)
                    {
                        _fadeInAdorner = new EditingToolAdorner(_view, AdornerType.Unknown);
                        _fadeInAdorner.Visibility = Visibility.Collapsed;
                        layer.Add(_fadeInAdorner);
                    }
                }
                return _fadeInAdorner;
            }
        }

        private TransitionItemViewModel TransitionViewModelOf(TransitionItem transition, TransitionItemViewModel current)
        {
            if (transition == null)
            {
                return null;
            }
            if (current != null && current.DataModel == transition)
            {
                return current;
            }
            return new TransitionItemViewModel(transition, this);
        }

        #endregion

        #region Neighbours and link

        /// <summary>
        /// The source item that follows this one on the track, or null.
        /// </summary>
        public SourceItemViewModel NextItem
        {
            get
            {
                return SourceItemsOfTrack().Where(item => item.StartTime > StartTime)
                                           .OrderBy(item => item.StartTime).FirstOrDefault();
            }
        }

        /// <summary>
        /// The source item that comes before this one on the track, or null.
        /// </summary>
        public SourceItemViewModel PreviousItem
        {
            get
            {
                return SourceItemsOfTrack().Where(item => item.StartTime < StartTime)
                                           .OrderByDescending(item => item.StartTime).FirstOrDefault();
            }
        }

        /// <summary>
        /// The view model of the linked item (a video's own audio), set when both are on the timeline.
        /// </summary>
        public SourceItemViewModel LinkedItem
        {
            get { return _linkedItem; }
            set
            {
                _linkedItem = value;
                OnPropertyChanged("LinkedItem");
            }
        }

        /// <summary>
        /// Whether the item is linked to another and so can be unlinked.
        /// </summary>
        protected bool CanUnlinkItems()
        {
            return SourceModel.LinkedItem != null;
        }

        /// <summary>
        /// While black edges are removed from the item, it stays linked.
        /// </summary>
        protected bool IsGroupForRidBlackEdge
        {
            get { return _model.IsRidBlackEdge; }
        }

        /// <summary>
        /// Unlinks the item from its linked item, both ways, as one undo step.
        /// </summary>
        protected ICommand ILinkItemCommand
        {
            get
            {
                return _linkItemCommand ?? (_linkItemCommand = new DelegateCommand<object>(param =>
                {
                    SourceItem linked = SourceModel.LinkedItem;
                    if (linked == null)
                    {
                        return;
                    }
                    History.Start("Unlink items");
                    if (linked.LinkedItem == SourceModel)
                    {
                        linked.LinkedItem = null;
                    }
                    SourceModel.LinkedItem = null;
                    History.Commit();
                    if (_linkedItem != null && _linkedItem.LinkedItem == this)
                    {
                        _linkedItem.LinkedItem = null;
                    }
                    LinkedItem = null;
                }, param => CanUnlinkItems() && !IsGroupForRidBlackEdge));
            }
        }

        private IEnumerable<SourceItemViewModel> SourceItemsOfTrack()
        {
            TrackViewModel track = ParentTrack;
            if (track == null)
            {
                return Enumerable.Empty<SourceItemViewModel>();
            }
            return track.Children.OfType<SourceItemViewModel>().Where(item => item != this);
        }

        #endregion

        #region Custom effects

        /// <summary>
        /// The item's custom effects (the model's, read only).
        /// </summary>
        public ReadOnlyObservableCollection<EffectItem> ReadOnlyCustomEffects
        {
            get { return SourceModel.ReadOnlyCustomEffects; }
        }

        /// <summary>
        /// The effect view models shown in the effect panel for this item; null while none is shown.
        /// </summary>
        public ObservableCollection<EffectItemViewModel> EffectsViewList
        {
            get { return _effectsViewList; }
            set
            {
                _effectsViewList = value;
                OnPropertyChanged("EffectsViewList");
            }
        }

        /// <summary>
        /// Whether the item's effects are shown as the clip's (one item selected) in the panel.
        /// </summary>
        public bool IsClipEffect
        {
            get { return _isClipEffect; }
            set
            {
                _isClipEffect = value;
                OnPropertyChanged("IsClipEffect");
            }
        }

        /// <summary>
        /// Shows the item's effects in the effect panel.
        /// </summary>
        internal void NotifyShowEffectPanel()
        {
            EffectsViewList = new ObservableCollection<EffectItemViewModel>(Children.OfType<EffectItemViewModel>());
        }

        /// <summary>
        /// Expands the given effect in the panel and folds the item's other effects.
        /// </summary>
        internal void ExpandEffect(EffectItemViewModel effect)
        {
            foreach (EffectItemViewModel child in Children.OfType<EffectItemViewModel>())
            {
                child.IsExpanded = child == effect;
            }
            IsExpanded = true;
        }

        /// <summary>
        /// Removes one custom effect from the item as one undo step.
        /// </summary>
        internal void RemoveCustomEffectItem(EffectItem effect)
        {
            if (effect == null)
            {
                return;
            }
            History.Start("Remove effect");
            SourceModel.RemoveCustomEffect(effect);
            History.Commit();
        }

        /// <summary>
        /// Removes every custom effect from the item as one undo step.
        /// </summary>
        internal void RemoveAllCustomEffects()
        {
            List<EffectItem> effects = SourceModel.ReadOnlyCustomEffects.ToList();
            if (effects.Count == 0)
            {
                return;
            }
            History.Start("Remove all effects");
            foreach (EffectItem effect in effects)
            {
                SourceModel.RemoveCustomEffect(effect);
            }
            History.Commit();
        }

        /// <summary>
        /// Whether one of the item's effects is selected, so that a delete removes it.
        /// </summary>
        internal bool QuerySelectedEffectCanDelete()
        {
            return Children.OfType<EffectItemViewModel>().Any(effect => effect.IsSelected);
        }

        /// <summary>
        /// Removes the selected effects of the item.
        /// </summary>
        internal void TryDeleteSelectedEffect()
        {
            List<EffectItem> selected = Children.OfType<EffectItemViewModel>()
                                                .Where(effect => effect.IsSelected)
                                                .Select(effect => effect.DataModel as EffectItem)
                                                .Where(effect => effect != null)
                                                .ToList();
            if (selected.Count == 0)
            {
                return;
            }
            History.Start("Remove effect");
            foreach (EffectItem effect in selected)
            {
                SourceModel.RemoveCustomEffect(effect);
            }
            History.Commit();
        }

        /// <summary>
        /// Shows or hides the item's effect tracks (its effect view models).
        /// </summary>
        protected ICommand IShowKeyframeCommand
        {
            get
            {
                return _showKeyframeCommand ?? (_showKeyframeCommand = new DelegateCommand<object>(param =>
                {
                    IsExpanded = !IsExpanded;
                }));
            }
        }

        #endregion

        #region Key frames

        /// <summary>
        /// Pastes the copied key frames into the item's effects that they were copied from.
        /// </summary>
        internal void PasteKeyFrams(IDictionary<EffectItem, IList<KeyFrame>> copyKeyframes)
        {
            foreach (EffectItemViewModel effect in Children.OfType<EffectItemViewModel>())
            {
                if (effect.CanPasteKeyFrames(copyKeyframes))
                {
                    effect.PasteKeyFrams(copyKeyframes);
                }
            }
        }

        /// <summary>
        /// Whether one of the item's effects can take the copied key frames.
        /// </summary>
        internal bool CanPasteKeyFrames(IDictionary<EffectItem, IList<KeyFrame>> copyKeyframes)
        {
            return copyKeyframes != null && Children.OfType<EffectItemViewModel>().Any(effect => effect.CanPasteKeyFrames(copyKeyframes));
        }

        #endregion

        /// <summary>
        /// A double click on the item; the kinds of item that act on it override this.
        /// </summary>
        protected virtual void OnMouseDoubleClicked(object sender)
        {
        }
    }
}
