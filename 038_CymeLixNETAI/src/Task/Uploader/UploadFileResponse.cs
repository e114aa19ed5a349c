namespace CymeLix.NET.AI.Task.Uploader
{
    /// <summary>
    /// The service's answer to an upload: the web address of the stored file.
    /// </summary>
    public class UploadFileResponse
    {
        public string FileUrl { get; set; }
    }
}
