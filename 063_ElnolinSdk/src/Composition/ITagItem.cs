/*
 * A tag with a title, key, kind, sub-kind and occurrence count; RelatedFiles holds file keys,
 * RetrieveRelatedFiles fetches them with a reset flag, and IsRelatedFilesChanged marks a change.
 */
namespace Elnolin.Sdk.Composition
{
    using System.Collections.Generic;
    using Ellemex.MediaLibrary;

    public interface ITagItem
    {
        string Title { get; }

        long EntityKey { get; }

        TagKind Kind { get; }

        int SubKind { get; }

        int Occurrence { get; }

        bool IsRelatedFilesChanged { get; }

        IEnumerable<long> RelatedFiles { get; }

        IEnumerable<long> RetrieveRelatedFiles(bool isReset);
    }
}
