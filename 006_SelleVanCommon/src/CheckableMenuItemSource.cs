using System.Windows.Input;

namespace SelleVan.Common
{
    /// <summary>
    /// A menu item with a check mark: whether it is checked, besides what any menu item holds.
    /// </summary>
    public class CheckableMenuItemSource : MenuItemSource
    {
        public CheckableMenuItemSource(object header, ICommand command, bool showUpgradeIcon, bool isChecked)
            : base(header, command, showUpgradeIcon)
        {
            IsChecked = isChecked;
        }

        public CheckableMenuItemSource(object header, ICommand command, bool showUpgradeIcon, bool isChecked, object commandParameter)
            : base(header, command, commandParameter, showUpgradeIcon)
        {
            IsChecked = isChecked;
        }

        public bool IsCheckable
        {
            get { return true; }
        }

        public bool IsChecked { get; set; }
    }
}
