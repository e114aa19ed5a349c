namespace CymeLix.NET.AI.Executer
{
    /// <summary>
    /// Ordered stages of a run; handlers set Step as they begin their stage.
    /// </summary>
    public enum ExecutionStep
    {
        /// <summary>
        /// To be executed.
        /// </summary>
        Pending,

        /// <summary>
        /// Upload image.
        /// </summary>
        Upload,

        /// <summary>
        /// Execute task.
        /// </summary>
        Execute,

        /// <summary>
        /// Download images from the service.
        /// </summary>
        Download,

        /// <summary>
        /// All steps have completed.
        /// </summary>
        Completed,

        // The names the photo editor (065) reads the same steps by.
        Uploading = Upload,
        Downloading = Download,
        // The hub's AI task manager (048) names the download step so.
        DownloadResult = Download,
    }
}
