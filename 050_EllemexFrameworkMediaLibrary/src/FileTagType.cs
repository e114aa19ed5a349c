namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// File Tag Type
    /// </summary>
    public enum FileTagType
    {        
        /// <summary>
        /// File
        /// </summary>
        File = 0,

        /// <summary>
        /// Tag
        /// </summary>
        Tag = 1
    }
}
