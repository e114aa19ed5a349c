using System;
using System.ComponentModel;
using System.Windows;

namespace SelleVan.Common
{
    /// <summary>
    /// Base for view models that raise PropertyChanged; derived classes release resources by
    /// overriding Dispose(bool), which Dispose() calls with true.
    /// </summary>
    public abstract class ViewModeBase : DependencyObject, INotifyPropertyChanged, IDisposable
    {
        public virtual string AutomationId
        {
            get { return string.Empty; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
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
