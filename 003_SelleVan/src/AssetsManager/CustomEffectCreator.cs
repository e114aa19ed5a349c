/*
 * Collects custom special effects from the effect packs announced through the metadata sink calls.
 * SetMetadata keeps only the AbsolutePath value, and SetEnabled keeps the usable flag. Done then
 * reads that pack with CustomEffects, picks a group name from its pack id and inserts each effect
 * into that group's list, ordered by the pack's category order and then by name. New does nothing,
 * so one pack is handled per Done call and the results build up in SpecialEffectGroups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using SelleVan.AssetsManager;
using MotionTracker.MTResources;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Sink that stores the AbsolutePath value and reads the custom effects from that pack into
    /// SpecialEffectGroups when Done is called.
    /// </summary>
    internal sealed class CustomEffectCreator : AcmeMetadataSinkBase
    {
        #region Variables

        private IList<string> _packPaths = new List<string>();
        /// <summary>
        /// Kept until the next AbsolutePath value replaces it; Done does not clear it.
        /// </summary>
        private string _currentPackPath;
        private const int VideoTransition1PackId = 110;
        private Dictionary<string, IList<SpecialEffect>> _specialEffectGroups = new Dictionary<string, IList<SpecialEffect>>();
        /// <summary>
        /// Passed to every SpecialEffect built in Done, so SetEnabled must be called before Done to
        /// take effect.
        /// </summary>
        private bool _canUse;

        #endregion

        #region Properties

        public Dictionary<string, IList<SpecialEffect>> SpecialEffectGroups
        {
            get { return _specialEffectGroups; }
        }

        #endregion

        #region IAcmeMetadataSink Members

        /// <summary>
        /// Stores the metadata.    
        /// </summary>
        /// <param name="identify">Identify.</param>
        /// <param name="value">Value.</param>
        public override void SetMetadata(string identify, object value)
        {
            if (IdentifyMatch(identify, "AbsolutePath"))
            {
                // Other keys, such as Name or GraphicObjectType, are ignored.
                _currentPackPath = Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }

        public override void New(Guid guid)
        {            
        }

        /// <summary>
        /// Reads the custom effects of the current pack into its group of SpecialEffectGroups.
        /// </summary>
        /// <returns>Always <lang cref="true">true</lang>.</returns>
        public override bool Done()
        {
            if (!string.IsNullOrEmpty( _currentPackPath) )
            {
                CustomEffects myEffects = new CustomEffects();
                EffectGroup eg = myEffects.ReadEffectsFrom( _currentPackPath );
                // A pack that yields no group, no MetaInfo or no category list adds nothing, and
                // no group entry is created for it.
                if (eg != null && eg.MetaInfo != null && eg.MetaInfo.Categories != null)
                {
                    string groupName = GetGroupNameByPackId(eg.MetaInfo.PackId);
                    IList<SpecialEffect> effects;
                    // The group list is created on first use and shared by every later pack that
                    // maps to the same group name.
                    if (!_specialEffectGroups.TryGetValue(groupName, out effects))
                    {
                        effects = new List<SpecialEffect>();
                        _specialEffectGroups.Add(groupName, effects);
                    }
                    foreach (CustomEffect ce in eg.CustomEffects)
                    {
                        SpecialEffect se = new SpecialEffect(ce.Name, MediaType, ce.Guid, Convert.ToInt32(ce.SubId, CultureInfo.InvariantCulture), true, _canUse);
                        se.SubGroupName = ce.Category;
                        AddToGroup(effects, se, eg);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds asset enabled.
        /// </summary>
        /// <param name="enabled">indicate if the asset can be used</param>
        public override void SetEnabled(bool enabled)
        {
            _canUse = enabled;
        }

        #endregion

        private void AddToGroup(IList<SpecialEffect> effects, SpecialEffect se, EffectGroup eg)
        {
            // This is an insertion step. The new effect goes before the first existing one whose
            // category comes later in the pack's Categories list, or whose category is the same
            // and whose name is equal or later, ignoring case. With categories [A, B] and effects
            // [A:x, B:y], a new A:z passes x and stops at y, giving [A:x, A:z, B:y]. A category
            // missing from the list has index -1 and sorts ahead of all listed ones.
            int index = eg.MetaInfo.Categories.IndexOf(se.SubGroupName);
            int numEffect = effects.Count;
            int i = 0;
            for (; i < numEffect; i++)
            {
                int otherIndex = eg.MetaInfo.Categories.IndexOf(effects[i].SubGroupName);
                if (index < otherIndex ||
                    (index == otherIndex && string.Compare(se.Name, effects[i].Name, StringComparison.OrdinalIgnoreCase) <= 0))
                {
                    break;
                }
            }
            effects.Insert(i, se);
        }


        internal static int CompareByName(EffectAsset first, EffectAsset second)
        {
            return 1;
        }

        private static string GetGroupNameByPackId(int id)
        {
            // Only VideoTransition1PackId gets a named group; every other id maps to the empty
            // string, so all such packs share one group under that key.
            if (id == VideoTransition1PackId)
            {
                return Strings.AssetsManagerGroupTransitionPack1;
            }
            return string.Empty;
        }
    }

}
