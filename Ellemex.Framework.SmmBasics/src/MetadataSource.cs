namespace Ellemex.Framework.SmmBasics
{
    /// <summary>
    /// Where a property marked with <see cref="MetadataIdentifierAttribute"/> is read: the general
    /// metadata of the object (Default) or the metadata of its audio/video streams (Av).
    /// </summary>
    public enum MetadataSource
    {
        Default,
        Av,
    }
}
