using System.ComponentModel.Composition;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// What the hub is publishing at the moment, shared by the publish and upload views: an export to a file, an upload.
    /// The views ask it before they let the user leave or start another job.
    /// </summary>
    [Export]
    public class PublishStatusViewModel
    {
        public bool IsExportToFile { get; set; }

        public bool IsUploading { get; set; }
    }
}
