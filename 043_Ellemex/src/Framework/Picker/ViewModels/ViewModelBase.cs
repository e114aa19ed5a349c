/*
 * Raises PropertyChanged the same way as the data-model base, but derives from DependencyObject,
 * so subclasses can also declare dependency properties.
 */
using System.ComponentModel;
using System.Windows;

namespace Ellemex.Framework.Picker.ViewModels
{
	internal class ViewModelBase : DependencyObject, INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void DoRaisePropertyChanged(string propertyName)
		{
			DoRaisePropertyChanged(new PropertyChangedEventArgs(propertyName));
		}

		protected void DoRaisePropertyChanged(PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, e);
		}
	}
}
