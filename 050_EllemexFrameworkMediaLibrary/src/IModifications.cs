using System;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// The changes of one entity type collected at a save, reported after the save.
    /// </summary>
    public interface IModifications
    {
        bool Any { get; }

        Type UnderlyingType { get; }

        void ReportChanges(DateTime lastUpdateOfMediaLibrary);

        void Remove(object o, System.Data.Entity.EntityState state);
    }
}
