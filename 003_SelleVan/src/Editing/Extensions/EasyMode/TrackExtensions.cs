/*
 * Manages apply-to-all custom effects across the source items of a track in easy mode.
 * ApplyEffectToAll marks an effect as apply-to-all and adds a clone of it to each eligible item,
 * UpdateEffectItemApplyToAllFlag copies the flag onto matching copies, RemoveEffectToAll takes one
 * matching copy off each item, and ApplyAllEffect gathers the flagged effects already on the track
 * and gives a newly placed item clones of them. Items grouped as MovieWizard are skipped, and
 * effects are matched by Name, plus NeeGuid when updating or removing.
 */
using System.Collections.Generic;
using SelleVan.Assets.Interface;

namespace SelleVan.Editing.Extensions.EasyMode
{
    public static class TrackExtensions
    {
        /// <summary>
        /// Apply all effect to appliedItem
        /// </summary>
        /// <param name="track">The track used to get effect</param>
        /// <param name="appliedItem">The item to apply</param>
        public static void ApplyAllEffect(this Track track, VisualItem appliedItem)
        {
            // Items in a MovieWizard group never receive track-wide effects; a null appliedItem
            // passes this check and then finds no target below, so nothing is added.
            if(appliedItem != null && appliedItem.GroupType == ItemGroupType.MovieWizard)
            {
                return;
            }
            // Keyed by effect name, so several effects sharing a name collapse into the first
            // flagged one seen.
            Dictionary<string, EffectItem> tempDic = new Dictionary<string, EffectItem>();
            VisualItem targetItem = null;
            foreach (VisualItem visualItem in track.ReadOnlyItems)
            {
                // The target is found by reference in the same pass that gathers effects, so the
                // target's own effects also take part in deciding what counts as apply-to-all.
                if (targetItem == null && visualItem == appliedItem)
                {
                    targetItem = visualItem;
                }

                if (visualItem is SourceItem && visualItem.GroupType != ItemGroupType.MovieWizard)
                {
                    foreach (EffectItem effectItem in (visualItem as SourceItem).ReadOnlyCustomEffects)
                    {
                        bool alreadyExist = tempDic.ContainsKey(effectItem.Name);
                        // Scan order decides the outcome: if item A has a flagged Blur and a later
                        // item B has an unflagged Blur, Blur is dropped; if the unflagged copy
                        // comes first and a flagged one comes later, Blur is kept.
                        if (effectItem.IsApplyToAll)
                        {
                            if (!alreadyExist)
                            {
                                tempDic.Add(effectItem.Name, effectItem);
                            }
                        }
                        else if (alreadyExist)
                        {
                            //Only apply effect when all items to effect to all is checked
                            tempDic.Remove(effectItem.Name);
                        }
                    }
                }
            }
            
            // If the item is not among ReadOnlyItems or is not a SourceItem, nothing is added.
            if (targetItem != null && targetItem is SourceItem)
            {
                SourceItem item = (SourceItem)targetItem;
                foreach (var kvSet in tempDic)
                {
                    bool allFlag = false;
                    // An effect is skipped when LibraryHelper reports that any effect already on
                    // the target cannot exist alongside it; otherwise a clone is added rather than
                    // the gathered instance itself.
                    for (int i = 0; i < item.ReadOnlyCustomEffects.Count; i++)
                    {
                        if (LibraryHelper.NotAllowExistAtSameTime(item.ReadOnlyCustomEffects[i].AssetID, kvSet.Value.AssetID))
                        {
                            allFlag = true;
                            break;
                        }
                    }

                    if (!allFlag)
                    {
                        (targetItem as SourceItem).AddCustomEffect(kvSet.Value.Clone() as EffectItem);
                    }
                }
            }
        }

        /// <summary>
        /// Apply special effect to all
        /// </summary>
        /// <param name="track">The track used to get effect</param>
        /// <param name="effectItem">The item to apply</param>
        public static void ApplyEffectToAll(this Track track, EffectItem effectItem)
        {
            if (track != null && effectItem != null)
            {
                // The flag is set on the caller's instance before cloning, so each clone carries
                // IsApplyToAll = true, which ApplyAllEffect later needs in order to pick the
                // effect up again.
                effectItem.IsApplyToAll = true;
                foreach (VisualItem visualItem in track.Items)
                {
                    // Text items with IsNeeVisible false are passed over; other items that are not
                    // source items drop out at the cast below.
                    if (visualItem is TextItem && (visualItem as TextItem).IsNeeVisible == false)
                    {
                        continue;
                    }
                    SourceItem sourceItem = visualItem as SourceItem;
                    if (sourceItem != null && visualItem.GroupType != ItemGroupType.MovieWizard)
                    {
                        sourceItem.AddCustomEffect(effectItem.Clone() as EffectItem);
                    }
                }
            }
        }

        /// <summary>
        /// Update apply-to-all flag of the effect in all items
        /// </summary>
        /// <param name="track">The track used to get effect</param>
        /// <param name="effectItem">The effect whose flag is used</param>
        public static void UpdateEffectItemApplyToAllFlag(this Track track, EffectItem effectItem)
        {
            if (track != null && effectItem != null)
            {
                foreach (VisualItem visualItem in track.Items)
                {
                    SourceItem sourceItem = visualItem as SourceItem;
                    if (sourceItem != null && visualItem.GroupType != ItemGroupType.MovieWizard )
                    {
                        foreach (EffectItem item in sourceItem.ReadOnlyCustomEffects)
                        {
                            // Only the first copy matching both NeeGuid and Name on each item gets
                            // the new flag.
                            if (item.NeeGuid == effectItem.NeeGuid && item.Name == effectItem.Name)
                            {
                                item.IsApplyToAll = effectItem.IsApplyToAll;
                                break;
                            }
                        }
                    }
                }
            }
        }    

        /// <summary>
        /// Remove effect to all
        /// </summary>
        /// <param name="track">The track used to get effect</param>
        /// <param name="effectItem">The item to remove</param>
        public static void RemoveEffectToAll(this Track track, EffectItem effectItem)
        {
            if (track != null && effectItem != null)
            {
                foreach (VisualItem visualItem in track.Items)
                {
                    SourceItem sourceItem = visualItem as SourceItem;
                    // This requires GroupType None rather than merely not MovieWizard, so items in
                    // any other group keep the effect.
                    if (sourceItem != null && visualItem.GroupType == ItemGroupType.None)
                    {
                        for (int i = 0; i < sourceItem.ReadOnlyCustomEffects.Count; i++)
                        {
                            EffectItem effect = sourceItem.ReadOnlyCustomEffects[i];
                            // Only one matching copy is removed per item; a second copy with the
                            // same NeeGuid and Name stays.
                            if (effect.NeeGuid == effectItem.NeeGuid && effect.Name == effectItem.Name)
                            {
                                sourceItem.RemoveCustomEffect(effect);
                                break;
                            }
                        }
                    }
                }
            }
        }
    }
}
