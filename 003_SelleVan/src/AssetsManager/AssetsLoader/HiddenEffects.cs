/*
 * Keeps a process-wide list of effect assets set aside as hidden and looks them up either by guid
 * and sub id or by asset id, returning the first match in the order they were added.
 */
using System;
using System.Collections.Generic;
using SelleVan.Assets.Interface;

namespace SelleVan.AssetsManager.AssetsLoader
{
    class HiddenEffects
    {
        /// <summary>
        /// Created on the first AddToHiddenEffects call, so any lookup made before then returns
        /// null.
        /// </summary>
        static IList<EffectAsset> _hiddenEffects;

        public static void AddToHiddenEffects(EffectAsset effect)
        {
            if (_hiddenEffects == null)
            {
                _hiddenEffects = new List<EffectAsset>();
            }

            // A null effect is not stored, although the list is still created.
            if (effect == null)
            {
                return;
            }

            _hiddenEffects.Add(effect);
        }

        public static EffectAsset GetEffectByID(Guid id, int subId)
        {
            if (_hiddenEffects == null)
            {
                return null;
            }
            foreach (var effect in _hiddenEffects)
            {
                // A non-negative subId matches only SpecialEffect entries with the same ID and
                // SubId; a negative subId matches any entry by ID alone, SpecialEffect entries
                // included.
                if (subId >= 0)
                {
                    var spEffect = effect as SpecialEffect;
                    if (spEffect == null)
                    {
                        continue;
                    }
                    if (spEffect.ID == id && spEffect.SubId == subId)
                    {
                        return effect;
                    }
                }
                else if(effect!=null) // static effect 
                {
                    if (effect.ID == id)
                    {
                        return effect;
                    }
                }
            }
            return null;
        }


        public static EffectAsset GetEffectByID(AssetId assetId)
        {
            if (_hiddenEffects == null)
            {
                return null;
            }
            foreach (EffectAsset effect in _hiddenEffects)
            {
                // Compared with ==, so the match follows AssetId's own equality rules.
                if (effect != null && effect.AssetID == assetId)
                {
                    return effect;
                }
            }
            return null;
        }
    }
}
