using System.Windows.Controls;
using Elnolin.Sdk.Helper;

namespace MiniHub.Views
{
    /// <summary>
    /// Base of the photo and video timeline views: the thumbnail list of the view model's items
    /// (grouped by date) and the saved view setting of the view.
    /// </summary>
    public class ImageVideoBrowsingView : UserControl
    {
        public ImageVideoBrowsingView()
        {
            Content = new ImageVideoBrowsingContentThumbnailView();
        }

        public ViewSetting Setting { get; protected set; }
    }
}
