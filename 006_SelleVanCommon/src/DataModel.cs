using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Threading;


namespace SelleVan.Common
{
    /// <summary>
    /// This is a helper base DataModel object which most interested objects in the application should inherit from.  
    ///     
    ///     The static UIDispatcher property provides access to the dispatcher object of the current
    ///     Application object or the current Dispatcher object if no application exists.
    ///     
    ///   - Change notification support through INotifyPropertyChanged
    /// </summary>
    public class DataModel : INotifyPropertyChanged
    {

        #region Notifications

        /// <summary>
        /// Standard property changed event that you can assign to or use += in order to 
        /// receive events when a property value on this object changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

 
        /// <summary>
        /// This method should be called in a property set block after a value
        /// has been set. It fires the PropertyChanged event which can be used
        /// by data bound controls (and some other interested parties).
        /// </summary>
        /// <param name="propertyName">
        /// Name of the property that was changed.
        /// </param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            // Raised synchronously on the calling thread, so handlers run before this method
            // returns.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Threading

        /// <summary>
        /// Returns the UI dispatcher or the current application or 
        /// calling thread's dispatcher object.
        /// </summary>
        public Dispatcher ModelDispatcher
        {
            get { return UIDispatcher; }
        }

        /// <summary>
        /// Returns the UI dispatcher or current dispatcher for the calling thread.
        /// </summary>
        public static Dispatcher UIDispatcher
        {
            get
            {
                // Application.Current is null outside a running WPF application, for example in
                // unit tests. In that case Dispatcher.CurrentDispatcher returns the calling
                // thread's dispatcher, creating it if needed.
                if (Application.Current != null)
                {
                    return Application.Current.Dispatcher;
                }
                else
                {
                    return Dispatcher.CurrentDispatcher;
                }
            }
        }


        /// <summary>
        /// Calls are compiled in only when a symbol named exactly Debug is defined, because
        /// conditional symbols are case-sensitive. The body is empty either way.
        /// </summary>
        [Conditional("Debug")]
        protected void VerifyCalledOnUIThread()
        {
        }
        #endregion

    }
}
