namespace Elnolin.Controls;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

public partial class SendToMenuItem : MenuItem
{
    /// <summary>
    /// Refreshes its ItemsSource binding each time the enclosing ContextMenu gains mouse capture,
    /// so the submenu never opens on stale or empty items.
    /// </summary>
    public SendToMenuItem()
    {
        // Subscription waits for Loaded because the ContextMenu ancestor is only reachable once
        // the item is in the visual tree.
        this.Loaded += this.SendToMenuItem_Loaded;
        this.Unloaded += this.SendToMenuItem_Unloaded;
        this.InitializeComponent();
    }

    /// <summary>
    /// Detaches the handler so an unloaded item is no longer refreshed by its former ContextMenu.
    /// </summary>
    private void SendToMenuItem_Unloaded(object sender, RoutedEventArgs e)
    {
        var contextMenu = this.GetContextMenu();
        if (contextMenu != null)
        {
            contextMenu.IsMouseCapturedChanged -= this.ContextMenu_IsMouseCapturedChanged;
        }
    }

    private void SendToMenuItem_Loaded(object sender, RoutedEventArgs e)
    {
        var contextMenu = this.GetContextMenu();
        if (contextMenu != null)
        {
            contextMenu.IsMouseCapturedChanged += this.ContextMenu_IsMouseCapturedChanged;
        }
    }

    /// <summary>
    /// Walks visual parents upward; returns null when the item is not hosted in a ContextMenu, such
    /// as in a main menu.
    /// </summary>
    private ContextMenu GetContextMenu()
    {
        DependencyObject? parent = this;
        while (parent != null)
        {
            parent = VisualTreeHelper.GetParent(parent);
            if (parent is ContextMenu contextMenu)
            {
                return contextMenu;
            }
        }

        return null;
    }

    private void ContextMenu_IsMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // Only gaining capture triggers the refresh; losing it is ignored.
        if ((bool)e.NewValue)
        {
            // If the ItemsSource is set to null by the current MediaStore when configuring Drag Handlers,
            // then when the user presses on SendTo in ContextMenu, the UI tries to render an empty submenu
            // for a brief moment. This issue is also seen with Snapshot Tool submenu.
            //
            // Below steps are to forcefully update the target (when MouseCapture is gained by ContextMenu).
            this.GetBindingExpression(ItemsControl.ItemsSourceProperty).UpdateTarget();
        }
    }
}
