using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace SelleVan.Common
{
    /// <summary>
    /// The data behind one menu item: its header, its command (with the parameter it hands on), its
    /// id in the host's button table, whether it shows the upgrade mark, and its sub-items.
    /// </summary>
    public class MenuItemSource : INotifyPropertyChanged
    {
        private readonly ObservableCollection<MenuItemSource> items = new ObservableCollection<MenuItemSource>();
        private ICommand command;
        private bool isEnabled = true;

        public MenuItemSource()
        {
        }

        /// <summary>
        /// A header only: the item that opens its sub-items.
        /// </summary>
        public MenuItemSource(object header)
        {
            Header = header;
        }

        public MenuItemSource(object header, ICommand command)
        {
            Header = header;
            this.command = command;
        }

        public MenuItemSource(object header, ICommand command, bool showUpgradeIcon)
            : this(header, command)
        {
            ShowUpgradeIcon = showUpgradeIcon;
        }

        public MenuItemSource(object header, ICommand command, MenuItemID id)
            : this(header, command)
        {
            ID = id;
        }

        public MenuItemSource(object header, ICommand command, MenuItemID id, bool showUpgradeIcon)
            : this(header, command, showUpgradeIcon)
        {
            ID = id;
        }

        public MenuItemSource(object header, ICommand command, object commandParameter)
            : this(header, command)
        {
            CommandParameter = commandParameter;
        }

        public MenuItemSource(object header, ICommand command, object commandParameter, bool showUpgradeIcon)
            : this(header, command, showUpgradeIcon)
        {
            CommandParameter = commandParameter;
        }

        public MenuItemSource(object header, ICommand command, object commandParameter, MenuItemID id)
            : this(header, command, id)
        {
            CommandParameter = commandParameter;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public object Header { get; set; }

        /// <summary>
        /// Set later when the host reports a single device (the item then runs the command itself).
        /// </summary>
        public ICommand Command
        {
            get { return command; }
            set
            {
                command = value;
                OnPropertyChanged("Command");
            }
        }

        public object CommandParameter { get; set; }

        public MenuItemID ID { get; set; }

        public bool ShowUpgradeIcon { get; set; }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public ObservableCollection<MenuItemSource> Items
        {
            get { return items; }
        }

        private void OnPropertyChanged(string name)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(name));
        }
    }
}
