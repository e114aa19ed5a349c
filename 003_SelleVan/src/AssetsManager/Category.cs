/*
 * Holds the groups of one asset category. The groups are seeded on construction according to the
 * category type and later extended by the lookup methods, which return an existing group or create
 * and append a new one. The effect-group lookup also drives favorite marking and custom-effect
 * copies, and both scan the assets of the All group. Each lookup checks the category type first
 * and throws NotSupportedException on the wrong kind of category. File change notices are moved
 * onto the model's dispatcher thread and then passed to every group in order.
 */
using System;
using System.Collections.Generic;
using SelleVan.Common;
using System.Collections.ObjectModel;
using System.Collections;
using System.Collections.Concurrent;
using MotionTracker.MTResources;

namespace SelleVan.AssetsManager
{
    public class Category : DataModel
    {
        /// <summary>
        /// Gets the name of collection.
        /// </summary>
        public string Name
        { get { return _name; } }

        /// <summary>
        /// Gets the type of this category.
        /// </summary>
        public CategoryType Type
        { get { return _type; } }

        /// <summary>
        /// Gets the read-only collection of groups.
        /// </summary>
        public ReadOnlyObservableCollection<StaticGroup> ReadOnlyGroups
        {
            // Created on first read and then reused; it is a live read-only view over the same
            // list, so groups added later through Groups or the lookup methods appear in it
            // without rebuilding.
            get
            {
                if(_readOnlyGroups==null)
                {
                    _readOnlyGroups = new ReadOnlyObservableCollection<StaticGroup>(_groups);
                }
                return _readOnlyGroups; 
            }
        }

        /// <summary>
        /// Exposes the mutable list to code in the same assembly; changes made here show up in
        /// ReadOnlyGroups and in all the name and type lookups below.
        /// </summary>
        internal ObservableCollection<StaticGroup> Groups
        {
            get { return _groups; }
        }

        /// <summary>
        /// Construct a Collection with a name and type.
        /// </summary>
        /// <param name="name">The name  of this collection.</param>
        /// <param name="type">This Collection type can't changed after construction.</param> 
        public Category(string name, CategoryType type)
        {
            _name = name;
            _type = type;
            // Nothing else assigns _name or _type, so both stay fixed for the life of the object.
            AddDefaultGroups(type);
        }

        #region Groups
        /// <summary>
        /// Group order matters: the lookups below return the first match, so a default group added
        /// here wins over any later group with the same name and type. Category types without a
        /// case here, such as MediaFile, MovieWizardTemplate and PictureInPictureTemplate, start
        /// with no groups at all.
        /// </summary>
        private void AddDefaultGroups(CategoryType type) 
        {
            switch (type) {
                case CategoryType.VideoEffect:
                    {
                        // Video effects get only the editable All group, with no Favorites or
                        // custom group.
                        _groups.Add(new EditableGroup(Strings.AssetsManagerGroupAll, MediaTypes.VideoEffect));
                        break;
                    }
                case CategoryType.AudioEffect:
                    {
                        _groups.Add(new EditableGroup(Strings.AssetsManagerGroupAll, MediaTypes.AudioEffect));
                        _groups.Add(new EditableGroup(Strings.AssetsManagerGroupFavorites, MediaTypes.AudioEffect));
                        // Whatever group GetMyGroup returns from the shared CustomEffectManager
                        // instance is added as is rather than being built here.
                        _groups.Add(CustomEffectManager.Instance.GetMyGroup(MediaTypes.AudioEffect));
                        StaticGroup group = new StaticGroup(Strings.AssetsManagerAudioEffectTemplatesGroupName, MediaTypes.AudioEffect);
                        // HasSubGroup marks the template group as a parent of sub-groups; none are
                        // added here.
                        group.HasSubGroup = true;
                        _groups.Add(group);
                        break;
                    }

                case CategoryType.Transition:
                    {
                        _groups.Add(new EditableGroup(Strings.AssetsManagerGroupAll, MediaTypes.VideoTransition | MediaTypes.AudioTransition));
                        _groups.Add(new EditableGroup(Strings.AssetsManagerGroupFavorites, MediaTypes.VideoTransition | MediaTypes.AudioTransition));
                        _groups.Add(CustomEffectManager.Instance.GetMyGroup(MediaTypes.VideoTransition | MediaTypes.AudioTransition));
                        // This pack group carries only the VideoTransition flag.
                        // GetEffectGroup(name) on this category asks for VideoTransition |
                        // AudioTransition, and VideoTransition & (VideoTransition |
                        // AudioTransition) gives VideoTransition, not the requested pair. So that
                        // call does not match this group and creates a second group with the same
                        // name instead.
                        StaticGroup group = new StaticGroup(Strings.AssetsManagerGroupTransitionPack1, MediaTypes.VideoTransition);
                        group.HasSubGroup = true;
                        _groups.Add(group);
                        
                        break;
                    }

                case CategoryType.Text:
                    {
                        _groups.Add(new EditableGroup(Strings.AssetsManagerGroupAll, MediaTypes.Text));
                        _groups.Add(new EditableGroup(Strings.AssetsManagerGroupFavorites, MediaTypes.Text));
                        _groups.Add(CustomEffectManager.Instance.GetMyGroup(MediaTypes.Text));
                        break;
                    }

                case CategoryType.Graphics:
                    {
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupAll, MediaTypes.Graphics));
                        break;
                    }
                case CategoryType.Music:
                    {
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupAll, MediaTypes.Music));
                        // Both groups share the localized All name and differ only in Type, so a
                        // search by name alone would return the Music one first.
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupAll, MediaTypes.Audio));
                        break;
                    }
                case CategoryType.SampleFile:
                    {
                        // One group covers both flags; GetSampleGroupByType compares types
                        // exactly, so a lookup for Video alone does not find it and adds a
                        // separate group.
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupAll, MediaTypes.Video | MediaTypes.Image));
                        break;
                    }
                case CategoryType.GraphicObject:
                    {
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupAll, MediaTypes.Graphics));
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupArrow, MediaTypes.Graphics));
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupMasks, MediaTypes.Graphics));
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupLove, MediaTypes.Graphics));
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupEmoji, MediaTypes.Graphics));
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupNews, MediaTypes.Graphics));
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupBubbles, MediaTypes.Graphics));
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupFields, MediaTypes.Graphics));
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupFrames, MediaTypes.Graphics));
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupLines, MediaTypes.Graphics));
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupVignettes, MediaTypes.Graphics));
                        break;
                    }
                case CategoryType.Background:
                    {
                        _groups.Add(new StaticGroup(Strings.AssetsManagerGroupAll, MediaTypes.Graphics));
                        _groups.Add(new EditableGroup(Strings.AssetsManagerGroupFavorites, MediaTypes.Graphics));
                        break;
                    }
                case CategoryType.MovieWizardTemplate:
                case CategoryType.PictureInPictureTemplate:
                    {
                        break;
                    }
            }

        }

        /// <summary>
        /// Get the group of effects with specified name. If no such group found, create a new group and add it to the collection.
        /// </summary>
        /// <param name="groupName">The name of group you want to get.</param>
        /// <returns>The group with specified name.</returns>
        internal StaticGroup GetEffectGroup(string groupName)
        {
            // Maps the category to the flags its groups use. Any other category leaves None, and
            // the overload then throws NotSupportedException before the value is used.
            MediaTypes type = MediaTypes.None;
            switch (_type)
            {
                case CategoryType.Transition:
                    type = MediaTypes.VideoTransition | MediaTypes.AudioTransition;
                    break;
                case CategoryType.VideoEffect:
                    type = MediaTypes.VideoEffect;
                    break;
                case CategoryType.AudioEffect:
                    type = MediaTypes.AudioEffect;
                    break;
                case CategoryType.Text:
                    type = MediaTypes.Text;
                    break;
            }
            return GetEffectGroup(groupName, type, false);
        }

        /// <summary>
        /// Get the group of effects with specified name. If no such group found, create a new group and add it to the collection.
        /// </summary>
        /// <param name="groupName">The name of group you want to get.</param>
        /// <param name="type">The media type which group used for.</param>
        /// <param name="hasSubGroup">Mark the group has SubGroup.</param>
        /// <returns>The group with specified name.</returns>
        internal StaticGroup GetEffectGroup(string groupName, MediaTypes type, bool hasSubGroup = false)
        {
            // An empty name is rejected here too, so both null and empty names give
            // ArgumentNullException.
            if (string.IsNullOrEmpty(groupName))
            {
                throw new ArgumentNullException("groupName");
            }

            if (groupName.Length == 0)
            {
                throw new ArgumentException("Name of group can't be empty.", "groupName");
            }

            // Only the four effect category types may use this lookup; all others are rejected
            // before the group list is read.
            if (_type != CategoryType.VideoEffect && _type != CategoryType.AudioEffect && _type != CategoryType.Text && _type != CategoryType.Transition)
            {
                throw new NotSupportedException("For effects category only.");
            }

            foreach (StaticGroup group in _groups)
            {
                // A group matches when its name is equal and its Type contains every requested
                // flag; extra flags on the group are allowed. For example, asking for VideoEffect
                // finds a group typed VideoEffect | AudioEffect, but asking for VideoEffect |
                // AudioEffect does not find a group typed VideoEffect only.
                if (group.Name == groupName && (group.Type & type) == type)
                {
                    return group;
                }
            }
            // Reached only when nothing matched; the new group gets exactly the requested flags,
            // so the same call later returns it instead of creating another.
            StaticGroup newGroup = new StaticGroup(groupName, type);
            if (hasSubGroup)
            {
                newGroup.HasSubGroup = true;
            }
            
            _groups.Add(newGroup);
            return newGroup;
        }

        /// <summary>
        /// Marks as favorite each asset of the All group whose saved ID appears in the favorite
        /// list for this category's type; assets not listed are left as they are, not cleared.
        /// </summary>
        internal void BuildFavoriteGroup() {
            // Video and audio effects share the Effect favorite type; every other category keeps
            // Unknown.
            FavoriteType favoriteType = FavoriteType.Unknown;
            switch (_type)
            {
                case CategoryType.Transition:
                    favoriteType = FavoriteType.Transition;
                    break;
                case CategoryType.VideoEffect:
                case CategoryType.AudioEffect:
                    favoriteType = FavoriteType.Effect;
                    break;
                case CategoryType.Text:
                    favoriteType = FavoriteType.Text;
                    break;
            }

            IList<FavoriteData> datas = FavoriteHelper.GetFavoriteFiles(favoriteType);
            if (datas != null)
            {
                foreach (FavoriteData data in datas)
                {
                    // The All group is looked up again for each favorite entry. Outside the four
                    // effect category types this call throws NotSupportedException, so there the
                    // method only completes when the favorite list is null or empty.
                    StaticGroup allGroup = GetEffectGroup(Strings.AssetsManagerGroupAll);
                    if (allGroup != null)
                    {
                        foreach (Asset asset in allGroup.Assets)
                        {
                            // IDs are compared through each asset's GetDataForSave result; the
                            // first matching asset is marked and the scan stops, so a later asset
                            // with the same ID is not marked.
                            if (data.ID == asset.GetDataForSave().ID)
                            {
                                asset.IsFavorite = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes custom variants of built-in effects: for each stored custom-effect entry it finds
        /// the matching built-in effect in the All group and creates one copy per saved name. The
        /// type argument selects which custom effects are read, while the All group is looked up
        /// with this category's own type.
        /// </summary>
        internal void BuildMyGroup(CategoryType type) 
        {
            StaticGroup allGroup = GetEffectGroup(Strings.AssetsManagerGroupAll);
            if (allGroup == null) 
            {
                return;
            }
            // Each key pairs an effect ID with an optional name; each value lists the names given
            // to the copies made from that effect.
            IDictionary<GuidAndName, IList<string>> customEffectDatas = CustomEffectHelper.GetCustomEffects(type);
            if (customEffectDatas != null && customEffectDatas.Count > 0)
            {
                foreach (KeyValuePair<GuidAndName, IList<string>> pair in customEffectDatas)
                {
                    foreach (Asset asset in allGroup.Assets)
                    {
                        EffectAsset effect = asset as EffectAsset;
                        // Only built-in effects are candidates, so an existing custom copy with
                        // the same ID is never used as a source.
                        if (effect != null && !effect.IsCustom &&pair.Key.ID == effect.ID)
                        {
                            // An empty key name matches any effect with that ID; a non-empty one
                            // must also equal the effect's name, otherwise the scan goes on to
                            // later assets with the same ID.
                            if (string.IsNullOrEmpty(pair.Key.Name) || pair.Key.Name == effect.Name)
                            {
                                foreach (string nameValue in pair.Value)
                                {
                                    // Each copy starts from the built-in effect, points back to it
                                    // through RootEffect and takes its name from the stored list;
                                    // three names give three copies.
                                    EffectAsset tag = new EffectAsset(effect);
                                    tag.RootEffect = effect;
                                    tag.Name = nameValue;
                                    tag.IsCustom = true;
                                }
                                // Stops after the first built-in effect that matched, so one entry
                                // never produces copies from two effects.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other lookups this one never creates a group and returns null when no group
        /// has exactly the given Type. A MediaFile category gets no default groups, so it returns
        /// null until groups are added through Groups.
        /// </summary>
        internal StaticGroup GetMediaGroupByType(MediaTypes type)
        {
            if (_type != CategoryType.MediaFile)
            {
                throw new NotSupportedException("Not MediaFile type category");
            }

            StaticGroup group = null;
            foreach (StaticGroup g in _groups)
            {
                // Exact equality, not a flag subset: a group typed Video | Image is not returned
                // for Video.
                if (g.Type == type)
                {
                    group = g;
                    break;
                }
            }
            return group;
        }

        /// <summary>
        /// Returns the first group whose Type equals the argument exactly. Otherwise it creates a
        /// group, but only for Video or Image; any other type without a match yields null and adds
        /// nothing.
        /// </summary>
        internal StaticGroup GetSampleGroupByType(MediaTypes type)
        {
            if (_type != CategoryType.SampleFile)
            {
                throw new NotSupportedException("For sample file category only");
            }
            foreach (StaticGroup group in _groups)
            {
                if (group.Type == type)
                {
                    return group;
                }
            }

            StaticGroup newGroup = null;
            switch (type)
            {
                case MediaTypes.Video:
                    // These names are fixed English text, unlike the localized names used for the
                    // default groups.
                    newGroup = new StaticGroup("Video", MediaTypes.Video);
                    break;
                case MediaTypes.Image:
                    newGroup = new StaticGroup("Photo", MediaTypes.Image);
                    break;
            }

            if (newGroup != null)
            {
                this.Groups.Add(newGroup);
            }

            return newGroup;
        }

        /// <summary>
        /// Graphics groups are matched by name alone because they all share the Graphics type; a
        /// missing name creates a new Graphics group at the end of the list.
        /// </summary>
        internal StaticGroup GetGraphicGroupByName(string groupName)
        {
            if (groupName == null)
            {
                throw new ArgumentNullException("groupName");
            }

            if (groupName.Length == 0)
            {
                throw new ArgumentException("Name of group can't be empty.", "groupName");
            }

            if (_type != CategoryType.Graphics)
            {
                throw new NotSupportedException("For graphic category only.");
            }

            foreach (StaticGroup group in _groups)
            {
                if (group.Name == groupName)
                {
                    return group;
                }
            }

            StaticGroup newGroup = new StaticGroup(groupName,MediaTypes.Graphics);
            _groups.Add(newGroup);
            return newGroup;
        }

		/// <summary>
		/// Same lookup as for graphics, limited to Background categories. A name equal to a default
		/// group's localized All or Favorites text returns that group, and new groups are typed
		/// Graphics.
		/// </summary>
		internal StaticGroup GetBackgroundGroupByName(string groupName)
		{
			if (groupName == null)
			{
				throw new ArgumentNullException("groupName");
			}

			if (groupName.Length == 0)
			{
				throw new ArgumentException("Name of group can't be empty.", "groupName");
			}

			if (_type != CategoryType.Background)
			{
				throw new NotSupportedException("For Background category only.");
			}

			foreach (StaticGroup group in _groups)
			{
				if (group.Name == groupName)
				{
					return group;
				}
			}

			StaticGroup newGroup = new StaticGroup(groupName, MediaTypes.Graphics);
			_groups.Add(newGroup);
			return newGroup;
		}
        #endregion

        /// <summary>
        /// Can be called from any thread. On the dispatcher's thread the groups are notified at
        /// once; otherwise the call is queued at Normal priority and returns before any group has
        /// seen the change.
        /// </summary>
        internal void OnFileChanged(FileChangedEventArgs e)        
        {
            if (this.ModelDispatcher.CheckAccess())
            {
                this.NotifyFileChanged(e);
            }
            else
            {
                // The cast gives the method group a concrete delegate type, which BeginInvoke
                // needs because it takes a plain Delegate.
                this.ModelDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (NotifyFileChangedDelegate)NotifyFileChanged, e);
            }
        }

        internal delegate void NotifyFileChangedDelegate(FileChangedEventArgs e);
        /// <summary>
        /// Passes the change to every group in list order; when reached through OnFileChanged it
        /// runs on the dispatcher thread.
        /// </summary>
        private void NotifyFileChanged(FileChangedEventArgs e)
        {
                foreach (StaticGroup group in _groups)
                {
                    group.OnFileChanged(e);
                }
        }

        #region Data member

        private string _name;

        private CategoryType _type;

        
        /// <summary>
        /// Created with the object and never replaced, which keeps the lazily made ReadOnlyGroups
        /// view pointing at the list in use.
        /// </summary>
        private ObservableCollection<StaticGroup> _groups = new ObservableCollection<StaticGroup>();
        private ReadOnlyObservableCollection<StaticGroup> _readOnlyGroups;
        #endregion
    }
}
