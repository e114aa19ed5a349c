using System;
using System.Diagnostics.CodeAnalysis;

namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Modification type to MetadataUpdate
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
    [Flags]
    public enum ModificationType
    {
        /// <summary>
        /// Just added file
        /// </summary>
        Added = 1,

        /// <summary>
        /// Just modified file
        /// </summary>
        Modified = 2,

        /// <summary>
        /// Just removed file
        /// </summary>
        Deleted = 4,

        /// <summary>
        /// File with modifications
        /// </summary>
        WithModifications = 8,

        /// <summary>
        /// Added and deleted
        /// </summary>
        AddedDeleted = Added + Deleted,

        /// <summary>
        /// Added, modified, deleted
        /// </summary>
        All = Added + Modified + Deleted,

        /// <summary>
        /// Added, modified, deleted and with modifications
        /// </summary>
        AllWithModifications = All + WithModifications
    }
}
