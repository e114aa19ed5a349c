using System;
using System.Collections.Generic;
using SelleVan.Assets.Interface;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// An effect, text or transition of the library, known by its engine GUID (ID). A custom
    /// effect is a named copy of a root effect with saved settings; it shows in the "My" group of
    /// its media type.
    /// </summary>
    public class EffectAsset : Asset, IEffectAsset
    {
        private bool _isCustom;

        public EffectAsset(string name, MediaTypes mediaType, Guid id)
            : this(name, mediaType, id, true)
        {
        }

        public EffectAsset(string name, MediaTypes mediaType, Guid id, bool canUse)
            : base(name, mediaType)
        {
            ID = id;
            CanUse = canUse;
            PropertySet = new Dictionary<int, object>();
        }

        public EffectAsset(EffectAsset effect)
            : base(effect)
        {
            ID = effect.ID;
            CanUse = effect.CanUse;
            TopCategoryName = effect.TopCategoryName;
            CategoryName = effect.CategoryName;
            CategoryIsHidden = effect.CategoryIsHidden;
            SubGroupName = effect.SubGroupName;
            AudioFadeType = effect.AudioFadeType;
            IsEffectTemplate = effect.IsEffectTemplate;
            PropertySet = new Dictionary<int, object>(effect.PropertySet);
        }

        /// <summary>
        /// The engine GUID of the effect.
        /// </summary>
        public Guid ID { get; private set; }

        public Guid NeeGuid
        {
            get { return ID; }
        }

        public virtual int SubId
        {
            get { return -1; }
        }

        public AssetType Type
        {
            get { return (AssetType)MediaType; }
        }

        AssetId IEffectAsset.ID
        {
            get { return AssetID; }
        }

        public bool CanUse { get; set; }

        /// <summary>
        /// False for the effects blocked in portrait (9:16) projects.
        /// </summary>
        public bool CanShowInPortraitMode
        {
            get { return !EffectGuids.IsBlockedInPortraitMode(ID); }
        }

        public string TopCategoryName { get; set; }

        public string CategoryName { get; set; }

        public bool CategoryIsHidden { get; set; }

        public string SubGroupName { get; set; }

        /// <summary>
        /// The custom name an item dropped from this asset takes (set while dragging a custom effect).
        /// </summary>
        public string DraggingCustomName { get; set; }

        public AudioFadeType AudioFadeType { get; set; }

        public bool IsEffectTemplate { get; set; }

        public Dictionary<int, object> PropertySet { get; set; }

        public EffectAsset RootEffect { get; set; }

        /// <summary>
        /// Marking an effect custom lists it in the "My" group of its media type.
        /// </summary>
        public bool IsCustom
        {
            get { return _isCustom; }
            set
            {
                if (_isCustom != value)
                {
                    _isCustom = value;
                    if (_isCustom)
                    {
                        StaticGroup myGroup = CustomEffectManager.Instance.GetMyGroup(MediaType);
                        if (myGroup != null && !myGroup.Assets.Contains(this))
                        {
                            myGroup.Assets.Add(this);
                        }
                    }
                    NotifyPropertyChanged("IsCustom");
                }
            }
        }

        /// <summary>
        /// The category this effect belongs to in the advanced mode, by its media type.
        /// </summary>
        public CategoryType GetCategoryType()
        {
            switch (MediaType)
            {
                case MediaTypes.VideoEffect:
                    return CategoryType.VideoEffect;
                case MediaTypes.AudioEffect:
                    return CategoryType.AudioEffect;
                case MediaTypes.Text:
                    return CategoryType.Text;
                case MediaTypes.VideoTransition:
                case MediaTypes.AudioTransition:
                    return CategoryType.Transition;
                default:
                    return CategoryType.Unknown;
            }
        }

        /// <summary>
        /// Makes a custom effect of this one under the name (its settings are saved by the caller).
        /// </summary>
        public void AddCustomEffect(string name)
        {
            EffectAsset custom = new EffectAsset(this);
            custom.RootEffect = IsCustom && RootEffect != null ? RootEffect : this;
            custom.Name = name;
            custom.IsCustom = true;
        }

        public override FavoriteData GetDataForSave()
        {
            FavoriteData data = new FavoriteData();
            switch (GetCategoryType())
            {
                case CategoryType.Text:
                    data.Type = FavoriteType.Text;
                    break;
                case CategoryType.Transition:
                    data.Type = FavoriteType.Transition;
                    break;
                default:
                    data.Type = FavoriteType.Effect;
                    break;
            }
            data.ID = SubId >= 0 ? ID.ToString("D") + "/" + SubId : ID.ToString("D");
            if (IsCustom)
            {
                data.ID += "/" + Name;
            }
            return data;
        }

        public override object Clone()
        {
            return new EffectAsset(this);
        }
    }
}
