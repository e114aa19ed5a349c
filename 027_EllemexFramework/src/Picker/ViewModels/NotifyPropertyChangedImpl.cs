/*
 * Minimal INotifyPropertyChanged base whose helpers raise PropertyChanged on the calling thread.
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
            // When there are no subscribers the call does nothing.
            if( PropertyChanged != null )
            {
                PropertyChanged(this, e);
            }
        }
    }
}
