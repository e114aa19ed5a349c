using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using UserControl = System.Windows.Controls.UserControl;

namespace BackItUp.Modules.Backup
{
	[Export]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public partial class JobListView : UserControl
	{
		#region CLR property and event definitions

		/// <summary>
		/// When false, the list box passes wheel scrolling up to its parents instead of scrolling
		/// itself.
		/// </summary>
		public static readonly DependencyProperty IsCanScrollProperty = DependencyProperty.Register("IsCanScroll", typeof(bool), typeof(JobListView), new UIPropertyMetadata { DefaultValue = false });

		#endregion

		/// <summary>
		/// Default constructor.
		/// </summary>
		public JobListView()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The job list control is contain a ViewModel.
		/// </summary>
		[Import]
		public JobListViewModel ViewModel
		{
			get
			{
				return this.DataContext as JobListViewModel;
			}
			set
			{
				// Base on IoC, set DataContext as the instance of JobListViewModel.
				this.DataContext = value;
			}
		}

		/// <summary>
		/// Raised when user control loaded.
		/// </summary>
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Set job list view model instance to work.
			this.ViewModel.Loaded(sender, e);
		}

		public bool IsCanScroll
		{
			get { return (bool)GetValue(IsCanScrollProperty); }
			set { SetValue(IsCanScrollProperty, value); }
		}

		private void JobsListBox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{

			// Marking the event handled stops the list box scrolling; re-raising a bubbling
			// MouseWheel from it lets an outer scroll viewer scroll.
			if(!IsCanScroll)
			{
				e.Handled = true;
				
				var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
				eventArg.RoutedEvent = UIElement.MouseWheelEvent;
				backupJobsListBox.RaiseEvent(eventArg);
			}
		}

		/// <summary>
		/// Raised when user control unloaded.
		/// </summary>
		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			// Set job list view model end work.
			this.ViewModel.Unloaded(sender, e);
		}
	}
}
