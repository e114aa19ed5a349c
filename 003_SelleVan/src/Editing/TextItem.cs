/*
 * A timeline item that renders a text effect. It reports a display name (custom name first, then
 * the effect asset's name, then the base name) and derives its length from the native media
 * duration minus trims. It builds a frame provider only when a frame is first needed and relays
 * that provider's retrieval events as property-change notifications. It saves and loads named
 * custom property sets at a file path built from the effect asset's type, guid and the chosen
 * name.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using SelleVan.AssetsManager;
using SelleVan.Editing;
using SelleVan.Movie.Interface;
using SelleVan.Editing.Serialization;
using SelleVan.Assets.Interface;
using SelleVan.Common;

namespace SelleVan.Editing
{
    public class TextItem : SourceItem, IVideoTrackItem, ICustomizableItem
    {
        #region fields
        /// <summary>
        /// Stays null until FrameProvider is first read, which happens on the first frame property
        /// access or Load call.
        /// </summary>
        private TextFrameProvider _frameProvider = null;
        private bool _isPropertyExpanded = true;
        /// <summary>
        /// Guid.Empty means unknown, and NeeGuid then falls back to the effect asset's guid.
        /// </summary>
        private Guid _neeGuid;
        private bool _isNeeVisible = true;
        private string _customName;
        #endregion

        #region properties
        /// <summary>
        /// Example: with CustomName "Title A", Name returns "Title A" whatever the base name is;
        /// with no custom name and an empty base name, it returns EffectAsset.Name.
        /// </summary>
        public override string Name
        {
            get
            {
                if (IsCustom)
                {
                    return CustomName;
                }
                else if (string.IsNullOrEmpty(base.Name) &&  EffectAsset != null)
                {
                    return EffectAsset.Name;
                }

                return base.Name;
            }
            set
            {
                // Only the base name is written, so while IsCustom is true the getter keeps
                // returning CustomName and the new value does not show in Name.
                base.Name = value;
            }
        }

        public string CustomName
        {
            get
            {
                return _customName;
            }
            set
            {
                _customName = value;
                // Raises "Name" because the Name getter reads this field.
                this.NotifyPropertyChanged("Name");
            }
        }

        /// <summary>
        /// Both null and the empty string count as no custom name.
        /// </summary>
        public bool IsCustom
        {
            get
            {
                if (string.IsNullOrEmpty(_customName))
                {
                    return false;
                }

                return true;
            }
        }

        public override ItemType ItemType
        {
            get
            {
                return ItemType.TextItem;
            }
        }

        public override long Duration
        {
            get
            {
                // Example: native duration 300 with left offset 50 and right offset 20 gives 230;
                // nothing clamps the result.
                return NativeMediaDuration - LeftOffset - RightOffset;
            }
            set
            {
                // Length changes only through the offsets or the native duration, so any
                // assignment throws.
                throw new InvalidOperationException("Setting the offset to change the duration of TextItem");
            }
        }

        public PropertySet TextEffectProperty
        {
            get
            {
                return null;
            }
        }

        public bool IsPropertyExpanded
        {
            get
            {
                return _isPropertyExpanded;
            }
            set
            {
                // Notifies only when the value actually changes.
                if (_isPropertyExpanded != value)
                {
                    _isPropertyExpanded = value;
                    this.NotifyPropertyChanged("IsPropertyExpanded");
                }
            }
        }

        internal override AssetType SupportedEffectType
        {
            get
            {
                return AssetType.VideoEffect;
            }
        }

        private TextFrameProvider FrameProvider
        {
            get
            {
                if (_frameProvider == null)
                {
                    // The handler is attached once, at creation, because the field stays set from
                    // then on.
                    _frameProvider = new TextFrameProvider(this);
                    _frameProvider.FrameRetrieved += new FrameRetrievedEventHandler(OnFrameRetrieved);
                }

                return _frameProvider;
            }
        }

        public bool IsNeeVisible
        {
            get { return _isNeeVisible; }
            internal set { _isNeeVisible = value; }
        }

        public Guid NeeGuid
        {
            get
            {
                // The asset guid is copied into the field on the first read while the field is
                // empty; a later change to the asset does not show unless the field is reset to
                // Guid.Empty.
                if (_neeGuid == Guid.Empty && EffectAsset != null)
                {
                    _neeGuid = EffectAsset.NeeGuid;
                }

                return _neeGuid;
            }
            internal set { _neeGuid = value; }
        }
        #endregion

        #region constructor
        public TextItem(AssetId assetID, Guid neeGuid, long startTime, long duration, double frameRate)
            : base(assetID, startTime, duration, frameRate)
        {
            _neeGuid = neeGuid;

            // Takes over a custom name carried on the effect asset; LoadMyProperties later clears
            // that asset value.
            if (!string.IsNullOrEmpty(assetID.EffectAsset.DraggingCustomName))
            {
                _customName = assetID.EffectAsset.DraggingCustomName;
            }

            LoadBasicEffects();
        }

        /// <summary>
        /// Sets only the parent and frame rate: LoadBasicEffects is not called and the guid stays
        /// empty, so NeeGuid resolves from EffectAsset.
        /// </summary>
        internal TextItem(DataNode parent, double frameRate)
        {
            this.Parent = parent;
            _frameRate = frameRate;
        }

        /// <summary>
        /// Copy constructor behind Clone. The guid field is not copied, so the clone resolves
        /// NeeGuid from its EffectAsset on first read.
        /// </summary>
        protected TextItem(TextItem textItem)
            : base(textItem)
        {
            _isNeeVisible = textItem.IsNeeVisible;
            _customName = textItem.CustomName;
        }

        #endregion

        #region internal methods
        /// <summary>
        /// Senders that are not a PropertySet are ignored.
        /// </summary>
        internal void OnSyncTextEffectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertySet ps = sender as PropertySet;
            if (ps != null)
            {
                TextEffectProperty.CopyFrom(ps);
            }
        }
        #endregion

        #region event handlers

        private void TextEffectProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Walks up the parent chain; an item not placed in a Timeline raises nothing.
            Timeline timeline = this.FindParent<Timeline>();
            if (timeline != null)
            {
                timeline.NotifyTimelineChanged(new TimelineChangedEventArgs(TimelineChangeAction.EffectItemProperty));
            }
        }
        #endregion

        #region public methods
        public void SaveMyProperties(string effectName)
        {
            try
            {
                // Setting the name first raises a "Name" change before any file work is done.
                CustomName = effectName;

                string path = CustomEffectHelper.GetEffectPath(EffectAsset.Type, EffectAsset.NeeGuid, effectName, "");
                // The effect is registered with the asset only when no file exists at the path, so
                // saving again under the same name just rewrites the file.
                if (!System.IO.File.Exists(path))
                {
                    EffectAsset.AddCustomEffect(effectName);
                }

                CustomEffectHelper.SaveProperties(path, TextEffectProperty);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed; CustomName keeps its new value even if a
                // later step failed.
                NVTrace.ExceptionOutput(ex);
            }
        }

        public void LoadMyProperties()
        {
            try
            {
                // Cleared first so later items built from the same asset do not inherit the
                // dragged custom name.
                EffectAsset.DraggingCustomName = null;
                // The path is built from Name, so it uses the custom name when set and otherwise
                // the asset or base name; a null result leaves the properties untouched.
                CustomProperty customProperty = CustomEffectHelper.LoadMyProperties(CustomEffectHelper.GetEffectPath(EffectAsset.Type, EffectAsset.NeeGuid, Name, ""));
                if (customProperty != null)
                {
                    TextEffectProperty.Deserialize(customProperty.EffectProperty);
                }
            }
            catch (Exception ex)
            {
                NVTrace.ExceptionOutput(ex);
            }
        }

        public override object Clone()
        {
            return new TextItem(this);
        }

        protected override bool CanAddCustomEffect(EffectItem effectItem)
        {
            // Fast/slow motion, stabilization and tilt-shift effects are always refused; every
            // other effect falls through to the base rule.
            if (EffectGuids.IsFastSlowMotion(effectItem.NeeGuid) || EffectGuids.IsStablizeVideo(effectItem.NeeGuid) || EffectGuids.IsTiltShift(effectItem.NeeGuid))
            {
                return false;
            }

            return base.CanAddCustomEffect(effectItem);
        }
        #endregion

        public FrameSource FirstFrame
        {
            get { return this.FrameProvider.FirstFrame; }
        }

        public FrameSource LastFrame
        {
            get { return this.FrameProvider.LastFrame; }
        }

        public System.Collections.ObjectModel.ObservableCollection<FrameSource> SerialFrames
        {
            get { return this.FrameProvider.SerialFrames; }
        }

        public void LoadFirstFrame(int width, int height)
        {
            // The frame is read back through FirstFrame; its arrival is signaled by
            // FrameRetrieved, which raises a "FirstFrame" change.
            this.FrameProvider.LoadFirstFrame(width, height);
        }

        public void LoadLastFrame(int width, int height)
        {
            this.FrameProvider.LoadLastFrame(width, height);
        }

        public void LoadSerialFrames(int width, int height, long start, long span, int count)
        {
            this.FrameProvider.LoadSerialFrames(width, height, start, span, count);
        }

        private void OnFrameRetrieved(object sender, FrameRetrievedEventArgs e)
        {
            // Maps each retrieved frame type to the matching property name so bindings re-read it;
            // any other frame type is ignored.
            switch (e.FrameType)
            {
                case FrameType.FirstFrame:
                    this.NotifyPropertyChanged("FirstFrame");
                    break;

                case FrameType.LastFrame:
                    this.NotifyPropertyChanged("LastFrame");
                    break;

                case FrameType.SerialFrames:
                    this.NotifyPropertyChanged("SerialFrames");
                    break;

                default:
                    break;
            }
        }
    }
}
