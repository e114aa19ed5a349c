using System.ComponentModel;

namespace Ellemex.Library
{
    /// <summary>
    /// Change-notification base. Events are raised synchronously on the calling thread, one per
    /// property name, and nothing happens without subscribers.
    /// </summary>
    public class NotifyPropertyChangedImplementation : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void ReportPropertyChanged(params string[] propertyNames)
        {
            var handler = PropertyChanged;
            if (handler == null || propertyNames == null)
            {
                return;
            }

            foreach (var propertyName in propertyNames)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
