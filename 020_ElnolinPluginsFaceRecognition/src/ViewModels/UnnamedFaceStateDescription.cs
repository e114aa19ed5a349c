using System.Globalization;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// Groups the faces of an unnamed person by how sure they are (confirmed or suggested).
    /// </summary>
    public class UnnamedFaceStateDescription : UIMediaItemGroupDescription
    {
        protected override object GetGroupName(IUIMediaItem item, int level, CultureInfo cultureInfo)
        {
            var face = (FaceItemViewModel)item;
            return face.UnnamedFaceState;
        }
    }
}
