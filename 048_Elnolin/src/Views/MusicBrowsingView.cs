using System.ComponentModel.Composition;
using System.Windows.Controls;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// The music browsing screen: the header's selectors exported for it (album, artist, genre, title) over the
    /// library's music in the groups chosen, or over the view of its content view mode (the shared music).
    /// </summary>
    [ExportView(MainViewMode.MusicBrowsing)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class MusicBrowsingView : UserControl
    {
        public MusicBrowsingView()
        {
            InitializeComponent();
            DataContext = Locator.Instance.ViewModels[MainViewMode.MusicBrowsing];
        }
    }

    /// <summary>
    /// The music of a connected device.
    /// </summary>
    [ExportView("Moveit.DeviceMusicBrowsing")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceMusicBrowsingView : MediaItemsBrowsingView
    {
        public DeviceMusicBrowsingView()
        {
            DataContext = Locator.Instance.ViewModels["Moveit.DeviceMusicBrowsing"];
        }
    }
}
