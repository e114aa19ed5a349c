using Elnolin.ViewModels.Browsing.Models;
using Elnolin.ViewModels.Browsing.Models.Filtering;
using Elnolin.Resources;
using Elnolin.Sdk.Composition;

namespace Elnolin.ViewModels
{
    //It's implement ViewModelSelector interface
    public class DeviceImageViewModeSelector : IViewModeSelector
    {
        /// <summary>
        /// Expression-bodied, so the resource string is read on every access rather than cached at
        /// construction.
        /// </summary>
        public string Title => Strings.IDS_PHOTOS;//Title in ViewSelector Buttom

        //ViewMode to activate, it's a DataTemplate KEY
        public object ViewMode => "Moveit.DeviceImageBrowsing";

        //The context to send to the ViewMode view
        public object ItemContext => null;

        /// <summary>
        /// Always true, so this button can never be shown disabled.
        /// </summary>
        public bool IsEnabled => true;
    }

    //It's implement ViewModelSelector interface
    public class DeviceVideoViewModeSelector : IViewModeSelector
    {
        public string Title => Strings.IDS_VIDEOS;//Title in ViewSelector Buttom

        //ViewMode to activate, it's a DataTemplate KEY
        public object ViewMode => "Moveit.DeviceVideoBrowsing";

        //The context to send to the ViewMode view
        public object ItemContext => null;

        public bool IsEnabled => true;
    }

    //It's implement ViewModelSelector interface
    public class DeviceMusicViewModeSelector : IViewModeSelector
    {
        public string Title => Strings.IDS_MUSIC;//Title in ViewSelector Buttom

        //ViewMode to activate, it's a DataTemplate KEY
        public object ViewMode => "Moveit.DeviceMusicBrowsing";

        //The context to send to the ViewMode view
        public object ItemContext => null;

        public bool IsEnabled => true;
    }

    //It's implement ViewModelSelector interface
    public class DeviceInfoViewModeSelector : IViewModeSelector
    {
        public string Title => Strings.IDS_INFO;//Title in ViewSelector Buttom

        //ViewMode to activate, it's a DataTemplate KEY
        public object ViewMode => "Moveit.DeviceInfoBrowsing";

        //The context to send to the ViewMode view
        public object ItemContext => null;

        public bool IsEnabled => true;
    }

    //It's implement ViewModelSelector interface
    public class DeviceAppleViewModeSelector : IViewModeSelector
    {
        //Title in ViewSelector Buttom
        private string title;

        /// <summary>
        /// The title comes from the caller, not from the resource strings, and is stored as given
        /// with no null or empty check, so Title returns exactly what was passed in.
        /// </summary>
        public DeviceAppleViewModeSelector(string title)
        {
            this.title = title;
        }

        public string Title => title;

        //ViewMode to activate, it's a DataTemplate KEY
        public object ViewMode => "Moveit.DeviceAppleBrowsing";

        //The context to send to the ViewMode view
        public object ItemContext => null;

        public bool IsEnabled => true;
    }

    /// <summary>
    /// This class raises no property change notification, so if a WPF binding has already read a
    /// value, setting it later does not refresh the view.
    /// </summary>
    public class DeviceIndexFolderViewModel
    {
        /// <summary>
        /// Values are stored unchecked. Path and DisplayPath are kept separately, so the text shown
        /// may differ from the path used.
        /// </summary>
        public DeviceIndexFolderViewModel(string volumeDescription, string displayName, string path, string displayPath)
        {
            VolumeDescription = volumeDescription;
            DisplayName = displayName;
            Path = path;
            DisplayPath = displayPath;
        }

        public string VolumeDescription{ get;set; }

        public string DisplayName { get; set; }

        public string Path { get; set; }

        public string DisplayPath { get; set; }

    }
}
