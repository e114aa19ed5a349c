using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Elnolin.Sdk.Helper;

namespace Elnolin.Views
{
    /// <summary>
    /// The context menu of a sidebar entry: each time it opens it shows the items of the menu containers exported for
    /// its id (e.g. "SidebarContextMenuId.MovieCreateNew"), so items that plug-ins add later are shown too.
    /// </summary>
    public class ImageVideoSidebarContextMenu : ContextMenu
    {
        public ImageVideoSidebarContextMenu(string contextMenuId)
        {
            ContextMenuId = contextMenuId;
            SetValue(AutomationProperties.AutomationIdProperty, "ContextMenu." + contextMenuId);
        }

        /// <summary>
        /// The id the menu's items are exported under.
        /// </summary>
        public string ContextMenuId { get; private set; }

        protected override void OnOpened(RoutedEventArgs e)
        {
            ItemsSource = string.IsNullOrEmpty(ContextMenuId) ? Enumerable.Empty<Control>() : ContextMenuHelper.GetContainerItems(ContextMenuId);
            base.OnOpened(e);
        }
    }
}
