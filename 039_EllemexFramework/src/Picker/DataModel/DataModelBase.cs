/*
 * Base for data models that raise PropertyChanged and remember the dispatcher of the thread that
 * built them. Derived models use that Dispatcher to move work onto that thread, so they should be
 * created on the UI thread.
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
        public event PropertyChangedEventHandler PropertyChanged;

        protected DataModelBase()
        {
            // Dispatcher.CurrentDispatcher returns the dispatcher of the calling thread, and
            // creates one if that thread has none.
            dispatcher = Dispatcher.CurrentDispatcher;
        }

        public Dispatcher Dispatcher
        {
            get { return dispatcher; }
        }

        protected void DoRaisePropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [Conditional("DEBUG")]
        protected void VerifyCalledOnUIThread()
        {
            if (Dispatcher.CurrentDispatcher != dispatcher)
                throw new InvalidOperationException("Call must be made on UI thread.");
        }
    }
}
