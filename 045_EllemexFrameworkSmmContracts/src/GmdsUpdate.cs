/*
 * COM-visible update modes in which some names are aliases of others. Normal equals Immediate (0),
 * Background equals Lazy (1), and NeverUpdate equals Never.
 */
using System.Runtime.InteropServices;

namespace Ellemex.Framework.SmmContracts
{
    [Guid("2BC5CA49-21B7-49A1-AA7B-184BA15022F2")]
    [ComVisible(true)]
    public enum GmdsUpdate
    {
        Immediate,
        Lazy,
        // Normal stores at once, Background defers like Lazy.
        Normal = Immediate,
        Background = Lazy,
        /// <summary>
        /// None gets 2 because it follows Background (1). This makes Never 3 and NoChanges 4, and
        /// each later name adds one.
        /// </summary>
        None,
        Never,
        NeverUpdate = Never,
        NoChanges,
        TrackChanges,
        SmartUpdate,
        AddIfNeeded,
        Auto,
        AutodetectMetadataProvider,
        OfflineRecandScan,
        GenerateThumbnailIfInvalid,
        AssumeInfinitelyCorrect,
    }
}
