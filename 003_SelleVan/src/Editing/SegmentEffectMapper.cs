/*
 * Keeps a two-way mapping between segment effect kinds and the GUIDs of their engine effect
 * assets, with both dictionaries filled once in the static constructor.
 */
namespace SelleVan.Editing
{
    using System.Collections.Generic;
    using SelleVan.Assets;

    public static class SegmentEffectMapper
    {
        static SegmentEffectMapper()
        {
            typeToGuid = new Dictionary<SegmentEffectType, System.Guid>()
            {
                { SegmentEffectType.Blur, SelleVan.AssetsManager.EffectGuids.VOSBlur },
                { SegmentEffectType.Mosaic, SelleVan.AssetsManager.EffectGuids.VOSMosaic },
                { SegmentEffectType.Color, SelleVan.AssetsManager.EffectGuids.VOSColor },
                { SegmentEffectType.Desaturation, SelleVan.AssetsManager.EffectGuids.VOSSaturation },
                { SegmentEffectType.Image, SelleVan.AssetsManager.EffectGuids.VOSImage }
            };

            // The inverse map is built from the forward one, so the two stay consistent; if two
            // kinds shared a GUID, the later entry would win here.
            guidToType = new Dictionary<System.Guid, SegmentEffectType>();
            foreach (var item in typeToGuid)
            {
                guidToType[item.Value] = item.Key;
            }
        }

        private static readonly Dictionary<SegmentEffectType, System.Guid> typeToGuid;
        private static readonly Dictionary<System.Guid, SegmentEffectType> guidToType;

        /// <summary>
        /// Uses the indexer, so a kind with no entry, such as Original, throws
        /// KeyNotFoundException.
        /// </summary>
        public static System.Guid GetGuid(SegmentEffectType type)
        {
            return typeToGuid[type];
        }

        /// <summary>
        /// An unknown GUID falls back to Original instead of throwing.
        /// </summary>
        public static SegmentEffectType GetType(System.Guid guid)
        {
            SegmentEffectType type = SegmentEffectType.Original;
            if (!guidToType.TryGetValue(guid, out type))
            {
                return SegmentEffectType.Original;
            }
            return type;
        }
    }
}
