using Microsoft.Practices.Prism.ViewModel;
using System.Windows;
using System.Windows.Input;

namespace BackItUp.Theme.Models
{
    // Represents a simple action item
    public class ActionItem : NotificationObject
    {
        /// <summary>
        /// Items start enabled, so they stay clickable unless IsEnabled is set to false.
        /// </summary>
        private bool isEnabled = true;

        public ActionItem()
        {
        }

        #region Public Properties
        
        // For the sake of simplicity, header of this action item is exposed as string
        private string header;

        public string Header
        {
            get { return header; }
            // Each setter raises PropertyChanged even when the new value equals the old one.
            set
            {
                header = value;
                RaisePropertyChanged("Header");
            }
        }
        
        // The command that is executed when this action item is clicked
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

        // The command parameter associated with the command
        public object CommandParameter
        {
            // Unlike the other properties, this raises no PropertyChanged, so bindings see only
            // the value present when they first read it.
            get;
            set;
        }
        
        // Whether this action item is enabled (or disabled)
        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;

                RaisePropertyChanged("IsEnabled");
            }
        }
        
        // Used to handle visibility
        private Visibility visibility;
        /// <summary>
        /// The backing field starts at the enum's zero value, which is Visibility.Visible, so a new
        /// item is shown until this is changed.
        /// </summary>
        public Visibility Visibility
        {
            get { return visibility; }
            set
            {
                visibility = value;
                RaisePropertyChanged("Visibility");
            }
        }
        
        #endregion
    }
}
