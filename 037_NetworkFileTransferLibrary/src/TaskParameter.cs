namespace NetworkFileTransferLibrary
{
    /// <summary>
    /// it's a structure to describe all information about a task.
    /// </summary>
    /// <remarks>
    /// TaskParameter will be used to create a new file transfer task.
    /// </remarks>
    public class TaskParameter
    {
        /// <summary>
        /// Gets/Sets the tag to show the parent directory name. Maybe category
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// Gets/Sets the title is the content that would be displayed in UI.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets/Sets the description is used to tip user that he/she may interest in.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets/Sets the local path to save the file transfer data.
        /// </summary>
        public string LocalPath { get; set; }

        /// <summary>
        /// Gets/Sets the server path which is FTP or HTTP protocol.
        /// </summary>
        public string ServerPath { get; set; }

        /// <summary>
        /// Gets/Sets the cookies to download or upload file transfer. It's not <b>null</b> or empty string for HTTP request which is authenticated.
        /// </summary>
        public string Cookies { get; set; }

        /// <summary>
        /// Gets/Sets the user name is required when it's customized FTP server.
        /// </summary>
        /// <remarks>
        /// The default user name is "anonymous" for public FTP server, you don't need to set it.
        /// </remarks>
        public string UserName { get; set; }

        /// <summary>
        /// Gets/Sets the password is required when it's customized FTP server.
        /// </summary>
        public string Password { get; set; }
    }
}
