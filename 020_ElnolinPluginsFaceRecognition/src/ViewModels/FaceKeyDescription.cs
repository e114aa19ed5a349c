using System.Globalization;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// Puts each face item in a group of its own.
    /// </summary>
    public class FaceKeyDescription : UIMediaItemGroupDescription
    {
        protected override object GetGroupName(IUIMediaItem item, int level, CultureInfo cultureInfo)
        {
            var face = (FaceItemViewModel)item;
            return face.FaceKey;
        }
    }
}
