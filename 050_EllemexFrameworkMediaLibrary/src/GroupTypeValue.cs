namespace Ellemex.Framework.MediaLibrary
{
    /// <summary>
    /// Group Type
    /// </summary>
    public enum GroupTypeValue
    {
        /// <summary>
        /// Photo group
        /// </summary>
        PhotoGroup = 0,

        /// <summary>
        /// Video group
        /// </summary>
        VideoGroup = 1
    }
}
