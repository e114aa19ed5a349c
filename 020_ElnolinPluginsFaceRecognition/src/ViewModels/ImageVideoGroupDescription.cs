using System.Globalization;
using Ellemex.MediaLibrary;
using Elnolin.Sdk.Helper;

namespace Elnolin.Plugins.FaceRecognition.ViewModels
{
    /// <summary>
    /// Puts all items of a face group's view in one group of the given name.
    /// </summary>
    public class ImageVideoGroupDescription : UIMediaItemGroupDescription
    {
        private readonly string groupName;

        public ImageVideoGroupDescription(string groupName)
        {
            this.groupName = groupName ?? string.Empty;
        }

        protected override object GetGroupName(IUIMediaItem item, int level, CultureInfo cultureInfo)
        {
            return groupName;
        }
    }
}
