using System.ComponentModel;

namespace Ellemex.Duplicate
{
    /// <summary>
    /// Base of the result and option models: raises PropertyChanged for the name it is given.
    /// </summary>
    public class ModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
