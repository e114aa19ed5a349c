using System;
using SelleVan.Assets.Interface;
using SelleVan.Movie.Interface;
using SelleVan.Utilities.UndoRedo;

namespace SelleVan.Editing
{
    /// <summary>
    /// A fade at the start or end of a source item, or a cross between an item and the one before
    /// it (CrossItem). StartTime is a timeline position.
    /// </summary>
    public class TransitionItem : VisualItem
    {
        private TransitionType _transitionType = TransitionType.UnSet;
        private TransitionAlignment _alignment = TransitionAlignment.CutCenter;
        private SourceItem _crossItem;
        private bool _isPropertyExpanded;

        public TransitionItem(AssetId assetID, long startTime, long duration, double frameRate)
            : base(assetID, startTime, duration, frameRate)
        {
        }

        internal TransitionItem(SelleVan.Common.DataNode parent, double frameRate)
        {
            Parent = parent;
            _frameRate = frameRate;
        }

        /// <summary>
        /// Copies type and alignment; the cross partner is not copied.
        /// </summary>
        protected TransitionItem(TransitionItem item)
            : base(item)
        {
            _transitionType = item._transitionType;
            _alignment = item._alignment;
        }

        public override ItemType ItemType
        {
            get { return ItemType.TransitionItem; }
        }

        public Guid NeeGuid
        {
            get { return AssetID != null && AssetID.EffectAsset != null ? AssetID.EffectAsset.NeeGuid : Guid.Empty; }
        }

        public AudioFadeType AudioFadeType
        {
            get { return AssetID != null && AssetID.EffectAsset != null ? AssetID.EffectAsset.AudioFadeType : AudioFadeType.None; }
        }

        public TransitionType TransitionType
        {
            get { return _transitionType; }
            set
            {
                if (_transitionType != value)
                {
                    ObjectUndoUnit.SetProperty(this, "TransitionType", _transitionType, value);
                    _transitionType = value;
                    NotifyPropertyChanged("TransitionType");
                }
            }
        }

        public TransitionAlignment Alignment
        {
            get { return _alignment; }
            set
            {
                if (_alignment != value)
                {
                    ObjectUndoUnit.SetProperty(this, "Alignment", _alignment, value);
                    _alignment = value;
                    NotifyPropertyChanged("Alignment");
                }
            }
        }

        /// <summary>
        /// For a cross: the item before the one that owns the transition.
        /// </summary>
        public SourceItem CrossItem
        {
            get { return _crossItem; }
            set
            {
                if (_crossItem != value)
                {
                    ObjectUndoUnit.SetProperty(this, "CrossItem", _crossItem, value);
                    _crossItem = value;
                    NotifyPropertyChanged("CrossItem");
                }
            }
        }

        /// <summary>
        /// The transition's settings as the property panel shows them (null until a set is given).
        /// </summary>
        public PropertySet TransitionProperty { get; set; }

        /// <summary>
        /// Whether the transition's properties are shown opened in the property panel.
        /// </summary>
        public bool IsPropertyExpanded
        {
            get { return _isPropertyExpanded; }
            set
            {
                if (_isPropertyExpanded != value)
                {
                    _isPropertyExpanded = value;
                    NotifyPropertyChanged("IsPropertyExpanded");
                }
            }
        }

        /// <summary>
        /// Whether the transition comes from one of the user's own (custom) effects.
        /// </summary>
        public bool IsCustom
        {
            get
            {
                SelleVan.AssetsManager.EffectAsset asset = EffectAsset as SelleVan.AssetsManager.EffectAsset;
                return asset != null && asset.IsCustom;
            }
        }

        public override object Clone()
        {
            return new TransitionItem(this);
        }

        /// <summary>
        /// The window of the timeline a transition of the given type may cover on item, in
        /// [minTime, maxTime). A fade-in may not reach into the item's fade-out and a fade-out may
        /// not reach back into its fade-in (unless ignoreExistTransTime). For a cross, isCurrent
        /// asks for the owner's side; otherwise for the side of the item before it (CrossItem or
        /// the previous item on the track), which must end where the owner starts. False when
        /// there is no such window.
        /// </summary>
        public static bool QueryLimitedTime(ref long minTime, ref long maxTime, SourceItem item, TransitionType type, bool isCurrent = true, bool ignoreExistTransTime = false)
        {
            if (item == null)
            {
                return false;
            }
            long start = item.StartTime;
            long end = item.StartTime + item.Duration;
            switch (type)
            {
                case TransitionType.FadeIn:
                    minTime = start;
                    maxTime = end;
                    if (!ignoreExistTransTime && item.FadeOutTransition != null)
                    {
                        maxTime = Math.Min(maxTime, item.FadeOutTransition.StartTime);
                    }
                    break;
                case TransitionType.FadeOut:
                    minTime = start;
                    maxTime = end;
                    if (!ignoreExistTransTime && item.FadeInTransition != null)
                    {
                        minTime = Math.Max(minTime, item.FadeInTransition.StartTime + item.FadeInTransition.Duration);
                    }
                    break;
                case TransitionType.Cross:
                    if (isCurrent)
                    {
                        minTime = start;
                        maxTime = end;
                        if (!ignoreExistTransTime && item.FadeOutTransition != null)
                        {
                            maxTime = Math.Min(maxTime, item.FadeOutTransition.StartTime);
                        }
                    }
                    else
                    {
                        SourceItem previous = PreviousItem(item);
                        if (previous == null || previous.StartTime + previous.Duration != start)
                        {
                            return false;
                        }
                        minTime = previous.StartTime;
                        maxTime = start;
                        TransitionItem previousFadeIn = previous.FadeInTransition;
                        if (!ignoreExistTransTime && previousFadeIn != null)
                        {
                            minTime = Math.Max(minTime, previousFadeIn.StartTime + previousFadeIn.Duration);
                        }
                    }
                    break;
                default:
                    return false;
            }
            return maxTime > minTime;
        }

        private static SourceItem PreviousItem(SourceItem item)
        {
            if (item.FadeInTransition != null && item.FadeInTransition.CrossItem != null)
            {
                return item.FadeInTransition.CrossItem;
            }
            Track track = item.FindParent<Track>();
            return track != null ? track.GetPreviousItem(item) as SourceItem : null;
        }
    }
}
