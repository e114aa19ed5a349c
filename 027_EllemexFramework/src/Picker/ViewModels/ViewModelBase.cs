/*
 * View model base that raises PropertyChanged on the calling thread; deriving from
 * DependencyObject ties each instance to the thread that created it.
 */
using System.ComponentModel;
using System.Windows;

namespace Ellemex.Framework.Picker.ViewModels
{
    internal class ViewModelBase : DependencyObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void DoRaisePropertyChanged(string propertyName)
        {
            DoRaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected void DoRaisePropertyChanged(PropertyChangedEventArgs e)
        {
            // When there are no subscribers the call does nothing.
            if (PropertyChanged != null )
            { 
                PropertyChanged(this, e);
            }
        }
    }
}
