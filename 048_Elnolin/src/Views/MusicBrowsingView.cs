using System.ComponentModel.Composition;
using Elnolin.Sdk;
using Elnolin.Sdk.Attributes;

namespace Elnolin.Views
{
    /// <summary>
    /// The music browsing screen: the library's music in the groups its header selectors choose (album, artist,
    /// genre, title).
    /// </summary>
    [ExportView(MainViewMode.MusicBrowsing)]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MusicBrowsingView : MediaItemsBrowsingView
    {
        public MusicBrowsingView()
        {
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
