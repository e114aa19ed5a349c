using System;
using System.Collections.Generic;

namespace Ellemex.Recode.CommonContracts
{
    /// <summary>
    /// A node of a media source's tree (source, title, angle, stream), linked to its parent and
    /// siblings.
    /// </summary>
    public interface IItem
    {
        string Name { get; set; }

        IItem Parent { get; }

        IItem Next { get; }

        IItem Previous { get; }

        IItem FirstChild { get; }

        IEnumerable<IItem> Children { get; }

        string UniqueId { get; }

        int Index { get; set; }

        bool Enabled { get; set; }

        bool CanChangeEnabled { get; }

        bool CanSetName { get; }
    }
}
