using SelleVan.Common;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// Portrait (vertical) video projects: started from the portrait-video button, or with
    /// -videotype:vertical on the command line.
    /// </summary>
    public static class TimelineSettingHelper
    {
        public static bool IsFromEditPortraitVideoButton { get; set; }

        public static bool IsPortraitVideoProject
        {
            get { return IsFromEditPortraitVideoButton || AppSolution.videoType == VideoType.Vertical; }
        }
    }
}
