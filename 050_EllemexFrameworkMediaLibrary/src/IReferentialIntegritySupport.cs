using System.Data.Entity.Core.Objects;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Support for keeping dependent entities of the object context consistent.
    /// </summary>
    internal interface IReferentialIntegritySupport
    {
        /// <summary>
        /// Removes the entities that depend on the given state entry from the context.
        /// </summary>
        /// <param name="stateEntry"></param>
        void RemoveDependentEntitiesFromContext(ObjectStateEntry stateEntry);

        /// <summary>
        /// Removes this entity from the context.
        /// </summary>
        void RemoveFromContext();
    }
}
