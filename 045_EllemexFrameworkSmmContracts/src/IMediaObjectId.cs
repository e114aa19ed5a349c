using System;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Identifies a media object by FolderId and BaseName; MediaObjectId is the implementation.
    /// </summary>
    public interface IMediaObjectId
    {
        Int64 FolderId { get; }
        String BaseName { get; }
        Boolean IsNewWifiDevice { get; }
        long LongHash { get; }
        bool IsEllemexConnectFileId { get; }
    }
}
