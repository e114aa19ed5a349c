/*
 * Extension method that, for a music-type audio item, writes one native media duration onto the
 * item and onto every basic and custom effect it carries, so the item and its effects share one
 * value. Null items and items of any other asset type are left untouched.
 */
using SelleVan.Assets.Interface;
using SelleVan.Common;
using SelleVan.AssetsManager;

namespace SelleVan.Editing
{
    public static class AudioItemOperation
    {
        public static void UpdateNativeDuration(this AudioItem audioItem, long duration)
        {
            if (audioItem != null && audioItem.AssetType == AssetType.Music)
            {
                //Set the nativemediaduration property
                audioItem.NativeMediaDuration = duration;

                //Initialize the audio effect native duration
                foreach (EffectItem fxPropertyUnit in audioItem.BasicEffects)
                {
                    fxPropertyUnit.NativeMediaDuration = duration;
                }

                foreach (EffectItem fxPropertyUnit in audioItem.CustomEffects)
                {
                    fxPropertyUnit.NativeMediaDuration = duration;
                }
            }
        }
    }
}
