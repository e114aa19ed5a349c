/*
 * Two bases for change notification. ViewModelBase, a DependencyObject, raises PropertyChanged
 * through DoRaisePropertyChanged. NotifyPropertyChangedImpl does the same through
 * ReportPropertyChanged without that base. In both, the string overload builds the event args and
 * forwards them to the args overload, which raises the event only when a handler is attached.
 */
using System.Windows;
using System.ComponentModel;

namespace Ellemex.Framework.Picker.ViewModels
{
    internal class ViewModelBase : DependencyObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void DoRaisePropertyChanged(string propertyName)
        {
            this.DoRaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected void DoRaisePropertyChanged(PropertyChangedEventArgs e)
        {
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged(this, e);
            }
        }
    }

    public class NotifyPropertyChangedImpl : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void ReportPropertyChanged(string propertyName)
        {
            ReportPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected void ReportPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
    }
}
