using SelleVan.Common;

namespace SelleVan.EditingUI
{
    /// <summary>
    /// Published (EditingSolution.GetEvent) when files reach the editor from outside (the motion
    /// tracker, a drop on the window); the editing view model imports them.
    /// </summary>
    public class MediaLibraryActionEvent : CompositeWpfEvent<MediaLibraryActionEventArgs> { }
}
