/*
 * Base for picker data models: it remembers the dispatcher of the thread that built it, raises
 * PropertyChanged, and in debug builds checks that callers run on that dispatcher.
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
			// Records whichever thread constructs the model, so VerifyCalledOnUIThread compares
			// later calls against the constructing thread.
			dispatcher = Dispatcher.CurrentDispatcher;
		}

		public Dispatcher Dispatcher => dispatcher;

		protected void DoRaisePropertyChanged(String propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		[Conditional("DEBUG")]
		protected void VerifyCalledOnUIThread()
		{
			if (Dispatcher.CurrentDispatcher != dispatcher)
				throw new InvalidOperationException("Call must be made on UI thread.");
		}
	}
}
