using System.ComponentModel;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Base for view models and items that raise PropertyChanged.
    /// </summary>
    public class NotifyPropertyBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void ReportPropertyChanged(string info)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Assigns and raises the event only when the value really changes, using object.Equals so
        /// that two nulls count as equal.
        /// </summary>
        protected void UpdateNotifyableProperty<T>(ref T oldValue, T newValue, string propertyName)
        {
            if (!object.Equals(oldValue, newValue))
            {
                oldValue = newValue;
                this.ReportPropertyChanged(propertyName);
            }
        }
    }
}
