using System.Globalization;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// Groups face items by the event (folder) their photo belongs to.
    /// </summary>
    public class FolderGroupDescription : UIMediaItemGroupDescription
    {
        protected override object GetGroupName(IUIMediaItem item, int level, CultureInfo cultureInfo)
        {
            var face = (FaceItemViewModel)item;
            return face.EventName ?? string.Empty;
        }
    }
}
