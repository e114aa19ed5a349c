/*
 * Base for commands bound to a view model of type T. Derived classes supply Execute, may override
 * CanExecuteExternal, and call OnCanExecuteChanged to make WPF query CanExecute again.
 */
using System;
using System.Windows.Input;
using DorleRex.Common;

namespace DorleRex.Helper
{
	public abstract class ViewModelCommandBase<T> : ICommand where T : class
	{
		protected T viewModel;

		protected bool isBind2Enable = false;
		public ViewModelCommandBase(T viewModel)
		{
			this.viewModel = viewModel;
			isBind2Enable = false;
		}


		public ViewModelCommandBase(T viewModel, bool isBind2Enable)
		{
			this.viewModel = viewModel;
			this.isBind2Enable = isBind2Enable;
		}

		public bool CanExecute(object parameter)
		{
			// With isBind2Enable set, only the first query returns true unconditionally. The flag
			// is then cleared, and later queries go to CanExecuteExternal.
			if (isBind2Enable)
			{
				isBind2Enable = false;
				return true;
			}
			else
			{
				return CanExecuteExternal(parameter);
			}
		}

		public virtual bool CanExecuteExternal(object parameter)
		{
			return true;
		}

		public event EventHandler CanExecuteChanged;

		protected void OnCanExecuteChanged()
		{
			if (this.CanExecuteChanged != null)
			{
				this.CanExecuteChanged(this, EventArgs.Empty);
			}
		}

		public abstract void Execute(object parameter);
	}
}
