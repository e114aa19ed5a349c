using System;
using System.Collections.Generic;

namespace SelleVan.Assets.Interface
{
    /// <summary>
    /// Assets were deleted from the library, in the given way.
    /// </summary>
    public class AssetDeleteEventArgs : EventArgs
    {
        public AssetDeleteEventArgs(AssetDeleteActions deletedActions, List<AssetId> assetIdList)
        {
            DeletedActions = deletedActions;
            AssetIdList = assetIdList;
        }

        public AssetDeleteActions DeletedActions { get; private set; }

        public List<AssetId> AssetIdList { get; private set; }
    }
}
