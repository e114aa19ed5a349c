/*
 * Turns an ObjectStateEntry into an EntityWithModifications by collecting the old and new value of
 * each property the entry reports as modified.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Diagnostics.CodeAnalysis;

namespace Ellemex.Framework.MediaLibrary
{
    internal static class ObjectStateEntryExtensions
    {
        public static EntityWithModifications<TEntity> GetEntityWithModifications<TEntity>(this ObjectStateEntry self)
        {
            if (self == null)
                throw new ArgumentNullException("self");

            var modifications = new Dictionary<string, Modification>();

            // Only changed properties are visited; each name is resolved to an ordinal separately
            // in the original and current records.
            foreach (var modifiedPropName in self.GetModifiedProperties())
            {
                object oldValue = self.OriginalValues.GetValue(self.OriginalValues.GetOrdinal(modifiedPropName));
                object newValue = self.CurrentValues.GetValue(self.CurrentValues.GetOrdinal(modifiedPropName));

                modifications.Add(modifiedPropName, new Modification(oldValue, newValue));
            }

            // The cast throws InvalidCastException if the tracked entity is not a TEntity.
            var entityWithModifications = new EntityWithModifications<TEntity>((TEntity)self.Entity, modifications);

            return entityWithModifications;
        }
    }
}
