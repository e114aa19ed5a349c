/*
 * A bindable WPF menu entry built on Prism's NotificationObject. It holds a header, an icon, a
 * command with its parameter, an enabled flag and nested SubItems that form a menu tree. Every
 * setter except CommandParameter's raises PropertyChanged for its own name, so bound menus update.
 */
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;

namespace BackItUp.Infrastructure.Models
{
    public class MenuItem : NotificationObject
    {
        public MenuItem()
        {

        }
        /// <summary>
        /// Starts as an empty collection, so a new item has no submenu. It stays non-null until the
        /// setter or SetSubMenu assigns null.
        /// </summary>
        private ObservableCollection<MenuItem> subItems = new ObservableCollection<MenuItem>();
        public ObservableCollection<MenuItem> SubItems
        {
            get { return subItems; }
            set
            {
                subItems = value;
                RaisePropertyChanged("SubItems");
            }
        }

        private string _header;
        public string Header
        {
            get { return _header; }
            set
            {
                _header = value;
                RaisePropertyChanged("Header");
            }
        }

        private ImageSource icon;
        public ImageSource Icon
        {
            get { return icon; }
            set
            {
                icon = value;
                RaisePropertyChanged("Icon");
            }
        }



        private ICommand command;
        public ICommand Command
        {
            get { return command; }
            set
            {
                command = value;
                RaisePropertyChanged("Command");
            }
        }

        /// <summary>
        /// An auto-property with no change notification, so it should be assigned before the item
        /// is bound.
        /// </summary>
        public object CommandParameter { get; set; }

        /// <summary>
        /// Defaults to true, so items are enabled unless turned off.
        /// </summary>
        private bool isEnabled = true;
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                RaisePropertyChanged("IsEnabled");
            }
        }
        public void SetSubMenu(IList<MenuItem> subItems)
        {
            if (subItems == null)
            {
                this.SubItems = null;
            }
            else
            {
                // The list is copied into a new ObservableCollection, so later changes to the
                // caller's list do not reach the menu.
                this.SubItems = new ObservableCollection<MenuItem>(subItems);
            }
            RaisePropertyChanged("SubItems");
        }
    }
}
