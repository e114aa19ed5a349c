namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// The download tag that a file's Meta text carries.
    /// </summary>
    internal sealed class UserDownloadTagInfo
    {
        /// <summary>
        /// Gets the id of the download the file came from (empty when the file carries no tag).
        /// </summary>
        internal string MediaHubId { get; private set; } = string.Empty;

        /// <summary>
        /// Reads the tag from a file's Meta text: null when there is none, otherwise the text is the id.
        /// </summary>
        internal static UserDownloadTagInfo FromMediaFileEntityMeta(string meta)
        {
            return string.IsNullOrWhiteSpace(meta) ? null : new UserDownloadTagInfo { MediaHubId = meta.Trim() };
        }
    }
}
