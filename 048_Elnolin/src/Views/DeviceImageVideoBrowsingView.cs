namespace Elnolin.Views
{
    /// <summary>
    /// The view of a device's image and video browsing modes (the list of the device's items); its subclasses set
    /// the mode's view model as DataContext.
    /// </summary>
    public class DeviceImageVideoBrowsingView : MediaItemsBrowsingView
    {
    }
}
