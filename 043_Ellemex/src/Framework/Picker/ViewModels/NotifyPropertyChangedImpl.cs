/*
 * Minimal INotifyPropertyChanged base for the view models. It raises PropertyChanged from a name
 * or from ready-made args, and does nothing when no handler is attached.
 */
using System.ComponentModel;

namespace Ellemex.Framework.Picker.ViewModels
{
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
            {
                PropertyChanged(this, e);
            }
        }
    }
}
