namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Describes a volume (drive) by which media paths are kept apart from drive letters.
    /// </summary>
    public interface IVolumeDescriptor
    {
    }
}
