using System;
using System.Collections.Generic;
using SelleVan.Assets.Interface;

namespace SelleVan.Editing
{
    /// <summary>
    /// Progress or end of adding files to a media library: the request it answers and, at the
    /// end, the files that failed with their error.
    /// </summary>
    public class AddMediaAssetEventArgs : EventArgs
    {
        public AddMediaAssetEventArgs(Guid eventSourceId, AddMediaAssetStatus status, IDictionary<string, AssetAddErrCode> pathToErrorCode)
        {
            EventSourceId = eventSourceId;
            Status = status;
            PathToErrorCode = pathToErrorCode;
        }

        public Guid EventSourceId { get; private set; }

        public AddMediaAssetStatus Status { get; private set; }

        public IDictionary<string, AssetAddErrCode> PathToErrorCode { get; private set; }
    }
}
