using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.JobProcessing;

namespace Ellemex.Recode.ViewModels
{
	/// <summary>
	/// A base class that implements a few methods to handle events properly, and provides a helpful interface to the base RecodeJobStack.
	/// </summary>
	public abstract class ViewModelBase : DependencyObject, INotifyPropertyChanged
	{
		public RecodeJobStack JobStack
		{
			get
			{
				// The backing field is static, so all view models share one RecodeJobStack,
				// created on first access.
				return _jobStack ?? (_jobStack = new RecodeJobStack());
			}
		}
		private static RecodeJobStack _jobStack;

		public ViewModelBase()
		{
		}

		#region INotifyPropertyChanged Members

		/// <summary>
		/// Raised when a property on this object has a new value.
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Raises this object's PropertyChanged event.
		/// </summary>
		/// <param name="propertyName">The property that has a new value.</param>
		public void ReportPropertyChanged(string propertyName)
		{
			InternalReportPropertyChanged(propertyName);
			CommandManager.InvalidateRequerySuggested();

		}

		/// <summary>
		/// Utility method to raise the PropertyChanged event.
		/// </summary>
		/// <param name="propertyName"></param>
		private void InternalReportPropertyChanged(string propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Updates ViewModel after property changed
		/// </summary>
		/// <param name="propertyNames"></param>
		protected void ReportPropertyChanged(params string[] propertyNames)
		{
			if (propertyNames == null)
				throw new ArgumentNullException("propertyNames");

			if (this.PropertyChanged != null)
				foreach (string propertyName in propertyNames)
					this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

			CommandManager.InvalidateRequerySuggested();
		}

		public void ReportAllPropertiesChanged()
		{
			if (this.PropertyChanged != null)
			{
				// Names come from TypeDescriptor, so one event is raised per property it reports.
				foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this))
				{
					this.PropertyChanged(this, new PropertyChangedEventArgs(descriptor.Name));
				}
			}
			CommandManager.InvalidateRequerySuggested();
		}

		#endregion

		/// <summary>
		/// Dependency property changes also invalidate command requery, the same as
		/// ReportPropertyChanged does.
		/// </summary>
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			CommandManager.InvalidateRequerySuggested();
		}
	}
}
