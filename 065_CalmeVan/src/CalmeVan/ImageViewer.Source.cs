using System.Windows.Media;

namespace CalmeVan
{
    public partial class ImageViewer
    {
        /// <summary>
        /// The picture the viewer shows.
        /// </summary>
        public ImageSource Source
        {
            get { return img.Source; }
            set { img.Source = value; }
        }
    }
}
