using System.Collections.Generic;
using MotionTracker.MTResources;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Keeps one "My" group per media type, which lists the user's custom effects.
    /// </summary>
    public sealed class CustomEffectManager
    {
        private static readonly CustomEffectManager _instance = new CustomEffectManager();
        private readonly Dictionary<MediaTypes, StaticGroup> _myGroups = new Dictionary<MediaTypes, StaticGroup>();

        private CustomEffectManager()
        {
        }

        public static CustomEffectManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The "My" group of the media type; both transition kinds share one.
        /// </summary>
        public StaticGroup GetMyGroup(MediaTypes type)
        {
            if ((type & (MediaTypes.VideoTransition | MediaTypes.AudioTransition)) != 0)
            {
                type = MediaTypes.VideoTransition | MediaTypes.AudioTransition;
            }
            lock (_myGroups)
            {
                StaticGroup group;
                if (!_myGroups.TryGetValue(type, out group))
                {
                    group = new StaticGroup(Strings.GetString("AssetsManager.GroupMy"), type);
                    _myGroups.Add(type, group);
                }
                return group;
            }
        }
    }
}
