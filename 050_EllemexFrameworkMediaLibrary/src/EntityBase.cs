/*
 * Base class for Entity Framework entities of the media library. Each instance is tied to the
 * context that was active when it was constructed, and that context is handed out only after an
 * access check. Flagging an attached entity as deleted lets subclasses detach the entities that
 * depend on it through a two-step hook. GetScopeOf builds a label from the entity's type and key,
 * using a per-type cache of key properties.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.EntityClient;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Diagnostics;
using System.Linq;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Reflection;

namespace Ellemex.Framework.MediaLibrary
{
    public abstract class EntityBase : EntityObject, IReferentialIntegritySupport
    {
        /// <summary>
        /// Captured once in the constructor and may be null, in which case both Context and
        /// InternalContext throw on every read.
        /// </summary>
        private readonly Entities context;
        private bool isDeleted;
        

        /// <summary>
        /// Stores, for each concrete entity type, the property found by GetPrimaryKeyPropertyInfo,
        /// so the reflection lookup runs once per type.
        /// </summary>
        static readonly IDictionary<Type, PropertyInfo> primaryKeyProperties = new Dictionary<Type, PropertyInfo>();

        protected EntityBase()
        {
            context = Ellemex.Framework.MediaLibrary.MediaLibrary.ActiveContext;
        }
        public Entities Context
        {
            get
            {
                if (context == null)
                {
                    throw new InvalidOperationException("Context not set.");
                }
                // The media library's access check runs before the context is returned;
                // InternalContext returns the same context without this check.
                context.MediaLibrary.VerifyAccess();
                return context;
            }
        }

        public MediaLibrary MediaLibrary
        {
            get
            {
                return Context.MediaLibrary;
            }
        }

        public bool IsDeleted
        {
            get
            {
                return this.isDeleted;
            }
            set
            {
                if (this.isDeleted != value)
                {
                    this.isDeleted = value;
                    // Dependent removal runs only when the flag changes to true, and only while
                    // the entity is attached and has a key; clearing the flag does nothing more.
                    if (value && this.EntityState != EntityState.Detached && this.EntityKey != null)
                    {
                        ObjectStateEntry entry;
                        if (Context.ObjectStateManager.TryGetObjectStateEntry(this.EntityKey, out entry))
                        {
                            this.RemoveDependentEntitiesFromContext(entry);
                        }
                    }
                }
            }
        }

        protected Entities InternalContext
        {
            get
            {
                if (this.context == null)
                {
                    throw new InvalidOperationException("Context not set.");
                }
                return this.context;
            }
        }

        public void RemoveDependentEntitiesFromContext(ObjectStateEntry stateEntry)
        {
            if (this.OnRemovingDependentEntitiesFromContext(stateEntry))
            {
                this.OnRemoveDependentEntitiesFromContext(stateEntry);
            }
        }

        public static void RemoveFromContext(ObjectStateEntry stateEntry)
        {
            if ((stateEntry != null) && (stateEntry.State != EntityState.Detached))
            {
                EntityBase localEntity = stateEntry.Entity as EntityBase;
                // Delete detaches an Added entry at once but leaves a previously saved entry in
                // the Deleted state, so AcceptChanges is needed to detach that one too.
                stateEntry.Delete();
                if (stateEntry.State != EntityState.Detached)
                    stateEntry.AcceptChanges();
                if (localEntity != null)
                {
                    localEntity.IsDeleted = true; // Also should remove dependent entities
                }
            }
        }

        public void RemoveFromContext()
        {
            if (this.EntityKey == null) // Object seems to be detached
                return;
            RemoveFromContext(Context.ObjectStateManager.GetObjectStateEntry(this.EntityKey));
        }

        protected override void OnPropertyChanging(string property)
        {
            base.OnPropertyChanging(property);
        }

        /// <summary>
        /// Calls to this method are dropped from builds that lack the DEBUG symbol.
        /// </summary>
        [Conditional("DEBUG")]
        public void VerifyAccess()
        {
            if (Context == null)
            {
                throw new InvalidOperationException("Context not set.");
            }
        }

        public bool IsObjectAlive
        {
            get
            {
                // An Unchanged or Modified entity with a key counts as alive; a Deleted or
                // Detached one sets a bit in the mask and does not.
                return (EntityKey != null &&
                    ((EntityState & (EntityState.Deleted | EntityState.Detached)) == 0));
            }
        }

        /// <summary>
        /// Guard step for RemoveDependentEntitiesFromContext: by default the removal step runs only
        /// when the entry's key matches this entity's key.
        /// </summary>
        protected virtual bool OnRemovingDependentEntitiesFromContext(ObjectStateEntry stateEntry)
        {
            if (stateEntry == null) throw new ArgumentNullException("stateEntry");
            return (EntityKey == stateEntry.EntityKey);
        }

        /// <summary>
        /// Empty by default; subclasses override this to remove their dependent entries.
        /// </summary>
        protected virtual void OnRemoveDependentEntitiesFromContext(ObjectStateEntry stateEntry)
        {
        }

        internal static string StringOrNull(object o)
        {
            // Null becomes the literal text "(null)".
            return o != null ? o.ToString() : "(null)";
        }

        private static PropertyInfo GetPrimaryKeyPropertyInfo(Type type)
        {
            if (primaryKeyProperties.ContainsKey(type))
                return primaryKeyProperties[type];

            // Takes the first public property whose scalar attribute marks it as part of the
            // entity key; First throws InvalidOperationException if the type has no such property.
            PropertyInfo pi = type.GetProperties()
                .Where(p => p.GetCustomAttributes(typeof(EdmScalarPropertyAttribute), true)
                    .Cast<EdmScalarPropertyAttribute>().Any(a => a.EntityKeyProperty))
                .First();
            primaryKeyProperties.Add(type, pi);
            return pi;
        }

        public static string GetScopeOf(EntityBase obj)
        {
            if (obj == null)
                throw new ArgumentNullException("obj");

            Type type = obj.GetType();
            // For an entity of type Album whose key property holds 5, this returns "Album:5".
            return type.Name + ":" + GetPrimaryKeyPropertyInfo(type).GetValue(obj, null);
        }
    }
}
