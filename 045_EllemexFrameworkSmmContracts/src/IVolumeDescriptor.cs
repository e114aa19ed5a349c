namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Describes a volume (drive) by which media paths are kept apart from drive letters.
    /// </summary>
    public interface IVolumeDescriptor
    {
        /// <summary>
        /// How well the other descriptor matches this one: 0 (or less) for another volume, more for a closer match.
        /// </summary>
        int CompareTo(IVolumeDescriptor other);

        /// <summary>
        /// The descriptor as a string that Deserialize reads back.
        /// </summary>
        string Serialize();

        /// <summary>
        /// The value of a property of the volume, or null when it has none.
        /// </summary>
        string GetPropertyValue(string propertyName);

        string VolumeLabel { get; }
    }
}
