using System.ComponentModel;
using System.Windows.Threading;

namespace Ellemex.Library
{
    /// <summary>
    /// Change-notification base. Events are raised synchronously on the calling thread, one per
    /// property name, and nothing happens without subscribers.
    /// </summary>
    public class NotifyPropertyChangedImplementation : INotifyPropertyChanged
    {
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The dispatcher of the thread that created the object (for a view model, the UI thread),
        /// to hand work back to it.
        /// </summary>
        public Dispatcher Dispatcher
        {
            get { return dispatcher; }
        }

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
