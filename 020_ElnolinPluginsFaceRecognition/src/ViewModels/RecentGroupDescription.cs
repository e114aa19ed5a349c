using System.Globalization;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// Groups face items by the day their photo was taken (the view lists the newest first).
    /// </summary>
    public class RecentGroupDescription : UIMediaItemGroupDescription
    {
        protected override object GetGroupName(IUIMediaItem item, int level, CultureInfo cultureInfo)
        {
            var face = (FaceItemViewModel)item;
            return face.ItemCreationTime.Date;
        }
    }
}
