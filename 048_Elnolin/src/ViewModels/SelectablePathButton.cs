/*
 * A breadcrumb-style path button holding a name, an id and a depth. It shortens long names for
 * display, and its command calls back with its depth. Only IsLast and ToolTip raise change
 * notifications.
 */
using System.ComponentModel;
using System.Windows.Input;
using Ellemex.Library;

namespace Elnolin.ViewModels
{
	public class SelectablePathButton : INotifyPropertyChanged
	{
		#region Public Properties

		public string Name { get; set; }

		public string Id { get; set; }

		public int Depth { get; set; }

		public bool IsFirst { get; set; }

		public bool IsLoading { get; set; }

		private bool isLast;

		public bool IsLast
		{
			get { return isLast; }
			set
			{
				if (isLast != value)
				{
					isLast = value;
					ReportPropertyChanged(nameof(IsLast));
				}
			}
		}

		/// <summary>
		/// Reading DisplayName also sets ToolTip, so the tooltip is current only after DisplayName
		/// has been read. Example: a 20-character name shows its first 15 characters plus "..." and
		/// puts the full name in the tooltip. Name must be set first, since its Length is read.
		/// </summary>
		public string DisplayName
		{
			get 
			{
				if (Name.Length > 15)
				{
					ToolTip = Name;
					return Name.Substring(0, 15) + "...";
				}
				else
				{
					ToolTip = null;
					return Name;
				}
			}
		}

		private string toolTip;

		public string ToolTip
		{
			get { return toolTip; }
			set
			{
				if (toolTip != value)
				{
					toolTip = value;
					ReportPropertyChanged(nameof(ToolTip));
				}
			}
		}

		public double ItemWidth{get;set;}

		public System.Action<int, bool> SelectedAction { get; set; }

		public ICommand SelectedCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = (o) =>
					{
						// The command is disabled only when the button is both the last one and
						// loading.
						return !IsLast || !IsLoading;
					},
					ExecuteCallback = (o) =>
					{
						// The callback gets the button's Depth, plus whether a command parameter
						// was supplied.
						if (SelectedAction != null)
							SelectedAction(Depth, o != null);
					}
				};
			}
		}
		#endregion    

		#region INotifypropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		protected void ReportPropertyChanged(params string[] properties)
		{
			// The handler is copied to a local before the null check, so an unsubscribe that
			// happens in between cannot null it before the call; one event is raised for each name
			// passed in.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null && properties != null)
			{
				foreach(string property in properties)
					handler(this, new PropertyChangedEventArgs(property));
			}
		}
		#endregion
	}
}
