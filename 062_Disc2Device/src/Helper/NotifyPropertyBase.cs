/*
 * Base for bindable classes: a subclass calls OnPropertyChanged with a property's name after
 * changing it.
 */
using System.ComponentModel;

namespace Disc2Device.Helper
{
  public class NotifyPropertyBase : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
      var handler = PropertyChanged;
      if (handler != null)
      {
        handler(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
