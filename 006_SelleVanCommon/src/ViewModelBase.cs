using System.ComponentModel;
using System.Windows;

namespace SelleVan.Common
{
    /// <summary>
    /// Base for the editing screens' view models: a DependencyObject (so view models can hold
    /// dependency properties) that also raises PropertyChanged.
    /// </summary>
    public abstract class ViewModelBase : DependencyObject, INotifyPropertyChanged
    {
        public virtual string AutomationId
        {
            get { return string.Empty; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
