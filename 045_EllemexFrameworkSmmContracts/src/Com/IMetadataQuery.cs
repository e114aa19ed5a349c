using System;

namespace Ellemex.Framework.SmmContracts.Com
{
    /// <summary>
    /// The COM form of a metadata query; MetadataQuery is built from it.
    /// </summary>
    public interface IMetadataQuery
    {
        IMediaObjectId ObjectId { get; }
        DateTime FileChangeDate { get; }
    }
}
