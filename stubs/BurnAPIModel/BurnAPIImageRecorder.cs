// Stand-in for the native burn engine's image recorder: the image is a folder at
// DestinationImageFileName (a temporary folder when none is given).
using System.IO;
using Ellemex.Framework.Burn.ViewModel;

namespace Ellemex.Framework.Burn.BurnAPIModel
{
    public class BurnAPIImageRecorder : ImageRecorder
    {
        private string temporaryFolder;

        public string Folder
        {
            get
            {
                if (!string.IsNullOrEmpty(DestinationImageFileName))
                {
                    return DestinationImageFileName;
                }
                if (temporaryFolder == null)
                {
                    temporaryFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                }
                return temporaryFolder;
            }
        }

        public override void MountImage(ICompilation imageCompilation)
        {
            var capacity = new MediaCapacity();
            capacity.totalCapacity.Bytes = imageCompilation.Size;
            capacity.freeCapacity.Bytes = imageCompilation.Size;
            CurrentDiscInDrive = new OpticalMedia { MediaType = MediaType.BD_R, Capacity = capacity };
            DiscRecognitionStatus = DiscRecognitionStatus.DiscRecognized;
        }

        public override void Dispose()
        {
            if (temporaryFolder != null && Directory.Exists(temporaryFolder))
            {
                Directory.Delete(temporaryFolder, true);
            }
        }
    }
}
