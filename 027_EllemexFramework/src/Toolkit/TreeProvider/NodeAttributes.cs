/*
 * Combinable bit flags describing a tree node's kind and its file attributes.
 */
using System;

namespace Ellemex.Framework.Toolkit.TreeProvider
{
    /// <summary>
    /// Attributes and descriptions for nodes.
    /// </summary>
    [Flags]
    public enum NodeAttributes
    {
        None = 0x0000,

        Root = 0x0001,

        Drive = 0x0002,

        Directory = 0x0004,

        /// <summary>
        /// Folder reuses 0x0004, so it is the same flag as Directory and the two cannot be told
        /// apart.
        /// </summary>
        Folder = 0x0004,

        File = 0x0008,

        Network = 0x0010,

        Hidden = 0x0020,

        System = 0x0040,

        Archive = 0x0080,

        Compressed = 0x0100,

        Encrypted = 0x0200,

        ReadOnly = 0x0400,
        RemovableDrive = 0x0800
    }
}
