/*
 * Base class that raises PropertyChanged once per given property name, in argument order.
 */
using System.ComponentModel;

namespace Elnolin.Sdk.Helper
{
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void ReportPropertyChanged(params string[] properties)
        {
            // The handler is copied to a local so an unsubscribe between check and call cannot
            // null it.
            var tmp = this.PropertyChanged;
            if (properties != null && tmp != null)
            {
                foreach (var property in properties)
                {
                    {
                        tmp(this, new PropertyChangedEventArgs(property));
                    }
                }
            }
        }
    }
}
