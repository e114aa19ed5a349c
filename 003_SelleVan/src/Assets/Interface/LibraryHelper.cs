/*
 * Static helpers that resolve library assets to AssetId values, mostly by delegating to the shared
 * MFC.Instance manager and returning null when nothing is found. CreateEffectAsset keeps its own
 * process-wide list of effect assets, so a repeated request for the same name, type and id returns
 * the asset made the first time. The other members check whether two effects may coexist, pick a
 * random video transition, report whether movie options are applied, and map a file path to a
 * media asset.
 */
using MFC = SelleVan.AssetsManager.CategoryManager;

namespace SelleVan.Assets.Interface
{
    /// <summary>
    /// Provides a set of methods to access the Library assets
    /// </summary>
    public class LibraryHelper
    {
        /// <summary>
        /// Shared by every caller for the life of the process. It gains one entry for each distinct
        /// name, type and id combination seen by CreateEffectAsset, and nothing here removes
        /// entries.
        /// </summary>
        static System.Collections.Generic.IList<SelleVan.AssetsManager.EffectAsset> _hiddenEffects = new System.Collections.Generic.List<SelleVan.AssetsManager.EffectAsset>();

        /// <summary>
        /// Gets the Library asset id by specified NEE guid and index.
        /// </summary>
        public static AssetId GetEffectAssetId(System.Guid neeGuid, int subId = -1)
        {
            // subId is passed through unchanged; its default of -1 is whatever the manager's
            // lookup makes of it.
            var asset = MFC.Instance.GetEffectByID(neeGuid, subId);

            if (asset != null)
            {
                return asset.AssetID;
            }

            return null;
        }

        /// <summary>
        /// Creates the Library asset.
        /// </summary>
        public static AssetId CreateEffectAsset(string name, AssetType type, System.Guid id)
        {
            // Linear search. A match needs name, media type and id to agree, so the same id with a
            // different name creates a second asset.
            foreach (var effect in _hiddenEffects)
            {
                // The two enums are compared by integer value because AssetType and MediaTypes are
                // distinct types; the cast on the constructor call relies on the same numeric
                // correspondence.
                if (effect.Name == name && (int)effect.MediaType == (int)type && effect.ID == id)
                {
                    return effect.AssetID;
                }
            }

            var asset = new SelleVan.AssetsManager.EffectAsset(name, (SelleVan.AssetsManager.MediaTypes)type, id);
            _hiddenEffects.Add(asset);
            return asset.AssetID;
        }

        /// <summary>
        /// Returns false (coexistence allowed) when either id is null or fails to resolve to an
        /// effect; only two resolved effects reach the manager's rule.
        /// </summary>
        public static bool NotAllowExistAtSameTime(AssetId sourceId, AssetId targetId)
        {
            if(sourceId == null || targetId == null)
            {
                return false;
            }

            var source = MFC.Instance.GetEffectByID(sourceId);
            if(source == null)
            {
                return false;
            }

            var target = MFC.Instance.GetEffectByID(targetId);
            if(target == null)
            {
                return false;
            }

            return MFC.Instance.NotAllowExistAtSameTime(source, target);
        }

        public static AssetId GetRandomVideoTransition(System.Random random)
        {
            var transitions = MFC.Instance.GetAllVideoTransitions();
            if(transitions != null && transitions.Count > 0)
            {
                // The upper bound of Random.Next is exclusive, so with 5 transitions index is 0 to
                // 4.
                int index = random.Next(0, transitions.Count);
                Common.NVTrace.DebugOutput("GetRandomVideoTransition index {0}", index);
                return transitions[index];
            }

            return null;
        }

        /// <summary>
        /// Gets whether the movie options of VideoDevice has applied.
        /// </summary>
        public static bool MovieOptionApplied
        {
            get
            {
                return MFC.Instance.VideoFormatAdapter.HasApplied;
            }
        }

        /// <summary>
        /// Creates a media asset swiftly.
        /// </summary>
        public static AssetId GetMediaAssetSwiftly(string filePath)
        {
            var asset = SelleVan.AssetsManager.FileAssetDetector.GetFileAssetSwiftly(filePath);
            if (asset != null) {
                return asset.AssetID;
            }

            return null;
        }
    }
}
