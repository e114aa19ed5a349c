using System.Windows.Input;

namespace SelleVan.Common
{
    /// <summary>
    /// The menu item that sets a clip marker; its command takes the parameter it is given.
    /// </summary>
    public class ClipMarkerMenuItemSource : MenuItemSource
    {
        public ClipMarkerMenuItemSource(object header, ICommand command, object commandParameter)
            : base(header, command, commandParameter)
        {
        }
    }
}
