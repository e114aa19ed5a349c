using System;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Linq;
using Ellemex.Framework.SmmContracts.Entities;

namespace Ellemex.Framework.MediaLibrary
{
    public static class EntitiesExtensions
    {
        /// <summary>
        /// Reads the context's loaded entities of the given kind again from the database, so that
        /// changes saved by another context or process are seen (the database's values win).
        /// </summary>
        public static void RefreshEntities(this Entities entities, EntityTypes entityType)
        {
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }
            switch (entityType)
            {
                case EntityTypes.Playlist:
                    var loaded = entities.ObjectStateManager
                        .GetObjectStateEntries(EntityState.Unchanged | EntityState.Modified)
                        .Select(entry => entry.Entity)
                        .OfType<Playlist>()
                        .ToList();
                    if (loaded.Count > 0)
                    {
                        entities.Refresh(RefreshMode.StoreWins, loaded);
                    }
                    break;
                default:
                    throw new ArgumentOutOfRangeException("entityType");
            }
        }
    }
}
