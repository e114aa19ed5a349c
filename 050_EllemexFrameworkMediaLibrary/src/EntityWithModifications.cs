/*
 * Pairs an entity with the old and new values of its changed properties, as
 * GetEntityWithModifications builds it.
 */
using System.Collections.Generic;

namespace Ellemex.Framework.MediaLibrary
{
    public class EntityWithModifications<TEntity>
    {
        public EntityWithModifications(TEntity entity, IDictionary<string, Modification> modifications)
        {
            Entity = entity;
            this.Modifications = modifications;
        }

        public TEntity Entity { get; private set; }

        /// <summary>
        /// Keyed by property name; empty when the entry reported no modified properties.
        /// </summary>
        public IDictionary<string, Modification> Modifications { get; private set; }
    }
}
