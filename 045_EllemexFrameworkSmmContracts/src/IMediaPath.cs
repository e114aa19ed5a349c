namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// The path of a media object, as the metadata and thumbnail providers take it.
    /// </summary>
    public interface IMediaPath
    {
    }
}
