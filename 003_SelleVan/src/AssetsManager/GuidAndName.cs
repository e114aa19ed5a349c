using System;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// The root effect a custom effect was made from: its GUID and, for a named root, its name.
    /// </summary>
    public sealed class GuidAndName : IEquatable<GuidAndName>
    {
        public GuidAndName(Guid id, string name)
        {
            ID = id;
            Name = name;
        }

        public Guid ID { get; private set; }

        public string Name { get; private set; }

        public bool Equals(GuidAndName other)
        {
            return other != null && ID == other.ID && string.Equals(Name ?? string.Empty, other.Name ?? string.Empty, StringComparison.Ordinal);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GuidAndName);
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode() ^ (Name ?? string.Empty).GetHashCode();
        }
    }
}
