using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.ViewModel;

namespace BackItUp.Infrastructure.Models
{
	/// <summary>
	/// Bindable action entry. Every setter raises PropertyChanged, even when the value is
	/// unchanged.
	/// </summary>
	public class ActionCommandInfo :NotificationObject
	{
		private ActionCommandType type;
		/// <summary>
		/// Starts as an empty string, so bindings never see a null name.
		/// </summary>
		private string name = string.Empty;
		private ICommand command;
		private bool isEnabled = true;
		/// <summary>
		/// The enum default is Visible, and IsEnabled starts true, so a new action is shown and
		/// usable.
		/// </summary>
		private Visibility visibility;

		/// <summary>
		/// Gets or sets action type
		/// </summary>
		public ActionCommandType Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
				this.RaisePropertyChanged("Type");
			}
		}

		/// <summary>
		/// Gets or sets action name
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
				this.RaisePropertyChanged("Name");
			}
		}

		/// <summary>
		/// Get or sets the action command
		/// </summary>
		public ICommand Command
		{
			get
			{
				return this.command;
			}
			set
			{
				this.command = value;
				this.RaisePropertyChanged("Command");
			}
		}

		/// <summary>
		/// Gets or sets whether IsEnabled
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return this.isEnabled;
			}
			set
			{
				this.isEnabled = value;
				this.RaisePropertyChanged("IsEnabled");
			}
		}

		/// <summary>
		/// Gets or sets the action visibility
		/// </summary>
		public Visibility Visibility
		{
			get
			{
				return this.visibility;
			}
			set
			{
				this.visibility = value;
				this.RaisePropertyChanged("Visibility");
			}
		}
	}
}
