using Elnolin.Sdk.Helper;

namespace MiniHub.Views
{
    /// <summary>
    /// Base of the rated smart album views: the album's items and the saved view setting of the
    /// view.
    /// </summary>
    public partial class PhotoVideoRatedSmartAlbumView : CommonBrowsingView2
    {
        public PhotoVideoRatedSmartAlbumView()
        {
            InitializeComponent();
        }

        public ViewSetting Setting { get; protected set; }

        protected override Elnolin.Sdk.List.ListBox ContentView
        {
            get { return contentView; }
        }
    }
}
