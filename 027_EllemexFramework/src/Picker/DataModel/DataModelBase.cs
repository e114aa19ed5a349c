/*
 * Base for data models that raise PropertyChanged and remember the Dispatcher of the thread that
 * built them. Derived models use it to send work back to that thread and, in debug builds, to
 * check that they are called on it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Threading;

namespace Ellemex.Framework.Picker.DataModel
{
    public class DataModelBase : INotifyPropertyChanged
    {
        private readonly Dispatcher dispatcher;

        protected DataModelBase()
        {
            // Captured once, so the model belongs to whichever thread constructs it, and every
            // later BeginInvoke or Invoke goes to that thread.
            dispatcher = Dispatcher.CurrentDispatcher;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Dispatcher Dispatcher
        {
            get
            {
                return dispatcher;
            }
        }

        /// <summary>
        /// Raises the event on the calling thread; when there are no subscribers nothing happens.
        /// </summary>
        protected void DoRaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [Conditional("DEBUG")]
        protected void VerifyCalledOnUIThread()
        {
            if (Dispatcher.CurrentDispatcher != dispatcher)
            {
                throw new InvalidOperationException("Call must be made on UI thread.");
            }
        }
    }
}
