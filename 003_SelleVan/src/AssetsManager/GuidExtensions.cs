using System;

namespace SelleVan.AssetsManager
{
    public static class GuidExtensions
    {
        /// <summary>
        /// True for the effects that change a clip's speed (fast and slow motion).
        /// </summary>
        public static bool IsSpeedEffect(this Guid effectId)
        {
            return EffectGuids.IsFastSlowMotion(effectId);
        }
    }
}
