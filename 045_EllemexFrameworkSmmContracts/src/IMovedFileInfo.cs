namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// A media file moved between two change indexes.
    /// </summary>
    public interface IMovedFileInfo
    {
    }
}
