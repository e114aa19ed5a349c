/*
 * Wraps one Job for the job list and keeps bindable state (progress, status text, notification
 * flag, running flag and menu entries) in step with the job's status. The constructor builds the
 * menu commands and takes the initial values from the job. It then subscribes to the job status
 * PropertyChanged, start and end events and to the shared DateEvent. Status changes flow through
 * JobStatus_PropertyChanged into the protected setters, which raise change notification, and
 * opening the menu rewrites the entries according to whether the job is running. Subclasses
 * override InitCommands, the command handlers and the notification check, and only Dispose
 * detaches the handlers.
 */
using BIUCore.Models;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.ViewModel;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using BIUCore;
using BIUCore.Error;
using BIUCore.Event;
using BackItUp.Infrastructure.Events;
using BackItUp.Infrastructure.Extensions;
using System.Windows;

namespace BackItUp.Infrastructure.Models
{
	/// <summary>
	/// MEF-exported view model for one Job in the job list. It listens to the job's status events
	/// and the shared DateEvent, and Dispose removes the status, start, end and date handlers.
	/// </summary>
	[Export]
	public class UIJobItem : NotificationObject, IDisposable
	{
		#region Fields
		/// <summary>
		/// Holds the name of the CreationDate property, to be used as a key for sorting items by
		/// when the job was created.
		/// </summary>
		public const string SORT_KEY = "CreationDate";
		private IEventAggregator eventAggregator = null;
		/// <summary>
		/// The wrapped job: the derived properties and status handlers read from it, and Dispose
		/// detaches the handlers registered on its JobStatus.
		/// </summary>
		protected Job innerJobUtility = null;
		protected ImageSource icon = null;
		protected int progress = 0;
		protected bool isNotificationExist = false;
		protected bool isInProgress = false;
		protected bool isSelected = false;
        private bool isLicenseLimited = false;

		#region Commands
        protected bool isOpenMenu = false;

		#endregion

		#endregion Fields

		#region Properties

		public Job InnerJobUtility { get { return innerJobUtility; } }
		public String ID { get { return InnerJobUtility.JobID; } }

		public ImageSource Icon
		{
			get { return icon; }
			protected set
			{
				icon = value;
				this.RaisePropertyChanged(() => this.Icon);
			}
		}

		protected String id = String.Empty;
		/// <summary>
		/// The icon is 32 by 32 by default; subclasses may widen it, as the Amazon online target
		/// does by setting 48.
		/// </summary>
		protected double iconWidth = 32;
        public double IconWidth
        {
            get { return iconWidth; }
            set
            {
                iconWidth = value;
                this.RaisePropertyChanged(() => this.IconWidth);
            }
        }

		protected double iconHeight = 32;
        public double IconHeight
        {
            get { return iconHeight; }
            set
            {
                iconHeight = value;
                this.RaisePropertyChanged(() => this.IconHeight);
            }
        }

		protected String name = String.Empty;
		/// <summary>
		/// Name and CreationDate read the job directly and raise no change notification of their
		/// own.
		/// </summary>
		public virtual String Name { get { return innerJobUtility.JobName; } }

		protected String processInfo = String.Empty;
		public String ProcessInfo
		{
			get { return processInfo; }
			protected set
			{
				processInfo = value;
				this.RaisePropertyChanged(() => this.ProcessInfo);
			}
		}

		public int Progress
		{
			get { return progress; }
			protected set
			{
				progress = value;
				this.RaisePropertyChanged(() => this.Progress);
			}
		}

		protected DateTime creationDate = DateTime.MinValue;
		public virtual DateTime CreationDate { get { return innerJobUtility.CreatedTime; } }

		public bool IsNotificationExist
		{
			get { return isNotificationExist; }
			protected set
			{
				isNotificationExist = value;
				this.RaisePropertyChanged(() => this.IsNotificationExist);
			}
		}

		/// <summary>
		/// Virtual so that subclasses can react when the running state flips; the online backup
		/// item refreshes its account text and usage when the value becomes false.
		/// </summary>
		public virtual bool IsInProgress
		{
			get { return isInProgress; }
			protected set
			{
				isInProgress = value;
				this.RaisePropertyChanged(() => this.IsInProgress);
			}
		}

		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				isSelected = value;
				this.RaisePropertyChanged(nameof(IsSelected));
			}
		}

        public bool IsLicenseLimited
        {
            get { return isLicenseLimited; }
            set
            {
                isLicenseLimited = value;
                this.RaisePropertyChanged(() => this.IsLicenseLimited);
            }
        }

		#region Commands

		protected IList<ActionCommandInfo> commands = new List<ActionCommandInfo>();

		public IList<ActionCommandInfo> Commands
		{
			get { return commands; }
			protected set
			{
				commands = value;
				this.RaisePropertyChanged(() => this.Commands);
			}
		}

		/// <summary>
		/// Whatever value is assigned, the setter first rewrites the menu entries by type, and only
		/// then stores the value and raises notification. While the job runs, the Run entry is
		/// turned into Cancel, and Edit, Delete and Detail are disabled. Otherwise the entry runs
		/// the job and the others are enabled. Any entry type missing from Commands is skipped.
		/// </summary>
		public virtual bool IsOpenMenu
		{
			get { return isOpenMenu; }
			set
			{
				var runCommand = Commands.FirstOrDefault(f => f.Type == ActionCommandType.ActionCommand);
				if (runCommand != null)
				{
		            if (IsInProgress)
					{
		                runCommand.Command = CancelCommand;
		                runCommand.Name = Utilities.Common.ResourceProvider.LoadString("IDS_CANCEL");
					}
					else
					{
			            runCommand.Command = RunCommand;
						runCommand.Name = Utilities.Common.ResourceProvider.LoadString("IDS_JOBSMENU_RUNNOW");
					}

				}

				var editCommand = Commands.FirstOrDefault(f => f.Type == ActionCommandType.EditCommand);
				if (editCommand != null)
				{
		            if (IsInProgress)
					{
		                editCommand.IsEnabled = false;
					}
					else
					{
			            editCommand.IsEnabled = true;
					}

				}

				var deleteCommand = Commands.FirstOrDefault(f => f.Type == ActionCommandType.DeleteCommand);
				if (deleteCommand != null)
				{
		            if (IsInProgress)
					{
		                deleteCommand.IsEnabled = false;
					}
					else
					{
			            deleteCommand.IsEnabled = true;
					}

				}

				var detailCommand = Commands.FirstOrDefault(f => f.Type == ActionCommandType.DetailCommand);
				if (detailCommand != null)
				{
					detailCommand.IsEnabled = IsInProgress?false:true;
				}

				isOpenMenu = value;
				this.RaisePropertyChanged(() => this.IsOpenMenu);
			}
		}

		/// <summary>
		/// Bound to the control that opens the menu; the other commands back the menu entries built
		/// in InitCommands.
		/// </summary>
		public ICommand OpenMenuCommand { get; protected set; }
		public ICommand RunCommand { get; private set; }
		public ICommand CancelCommand { get; private set; }
		public ICommand EditCommand { get; private set; }
		public ICommand DeleteCommand { get; private set; }
		public ICommand DetailCommand { get; private set; }

		#endregion commands

		#endregion

		/// <summary>
		/// Order matters here. InitCommands and GetIsNotificationIconExist are virtual, so subclass
		/// overrides run before the subclass constructor body and must cope with their own fields
		/// still being unset.
		/// </summary>
		public UIJobItem(Job job)
		{
			innerJobUtility = job;
			InitCommands();

			IsNotificationExist = GetIsNotificationIconExist();
			this.Progress = this.GetProgress();
			this.IsInProgress = this.GetIsInProgress();

			// The aggregator is resolved only after the initial state is computed; OnRun and
			// OnDetail publish through it only when it is not null.
			this.eventAggregator = Microsoft.Practices.ServiceLocation.ServiceLocator.Current.GetInstance<IEventAggregator>();

			if (null != this.InnerJobUtility)
			{
				this.InnerJobUtility.JobStatus.PropertyChanged += this.JobStatus_PropertyChanged;
			}
			this.innerJobUtility.JobStatus.JobStartEventHandler += this.JobStatus_JobStartEventHandler;
			this.innerJobUtility.JobStatus.JobEndEventHandler += this.JobStatus_JobEndEventHandler;

			// This registers on a shared instance, so only Dispose(true) removes it; the finalizer
			// path leaves it attached.
			DateEvent.SharedInstance.addEventHandler(DateEventHandler);
		}

		#region Functions

		/// <summary>
		/// Builds the command objects and the four menu entries in the order Run, Edit, Delete,
		/// Detail. IsOpenMenu later finds entries by type rather than by position, so subclasses
		/// may add entries before or after calling this.
		/// </summary>
		protected virtual void InitCommands()
		{
			this.OpenMenuCommand = new DelegateCommand(this.OnOpenMenu, CanExcute);

			this.RunCommand = new DelegateCommand(this.OnRun);
			this.CancelCommand = new DelegateCommand(this.OnCancel);
			this.EditCommand = new DelegateCommand(this.OnEdit);
			this.DeleteCommand = new DelegateCommand(this.OnDelete);
			this.DetailCommand = new DelegateCommand(this.OnDetail);

			this.Commands.Add(new ActionCommandInfo() { Type = ActionCommandType.ActionCommand, Name = Utilities.Common.ResourceProvider.LoadString("IDS_JOBSMENU_RUNNOW"), Command = this.RunCommand });
			this.Commands.Add(new ActionCommandInfo() { Type = ActionCommandType.EditCommand, Name = Utilities.Common.ResourceProvider.LoadString("IDS_EDIT"), Command = this.EditCommand });
			this.Commands.Add(new ActionCommandInfo() { Type = ActionCommandType.DeleteCommand, Name = Utilities.Common.ResourceProvider.LoadString("IDS_DELETE_STR"), Command = this.DeleteCommand });
			this.Commands.Add(new ActionCommandInfo() { Type = ActionCommandType.DetailCommand, Name = Utilities.Common.ResourceProvider.LoadString("IDS_INFORMATION"), Command = this.DetailCommand });
		}

		/// <summary>
		/// With no entries, the flag is reset through the field and no change notification is
		/// raised. Otherwise, the IsOpenMenu setter refreshes the entries and opens the menu.
		/// </summary>
		protected void OnOpenMenu()
		{
			if (Commands.Count == 0)
			{
				this.isOpenMenu = false;
				return;
			}

			IsOpenMenu = true;
		}

		/// <summary>
		/// Called when the job starts, so that the error flag, text and percentage left from the
		/// previous run are cleared.
		/// </summary>
		protected void ResetProgressProperties()
		{
			IsNotificationExist = false;
			ProcessInfo = String.Empty;
			Progress = 0;
		}

		/// <summary>
		/// True when the job carries an error code other than NoError, or when its UI state says
		/// the target needs reformatting or its file system is not supported.
		/// </summary>
		protected virtual bool GetIsNotificationIconExist()
		{
			if(null != InnerJobUtility &&
			   null != InnerJobUtility.Error && 
			   InnerJobUtility.Error.ErrorCode != ErrorCode.NoError)
			{
				return true;
			}

			if(InnerJobUtility.JobStatus.UIState == UIJobState.JobStateNeedReformat ||
			   InnerJobUtility.JobStatus.UIState == UIJobState.JobStateFileSystemNoSupported)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// A job counts as running only when GetIsJobRealRunning reports it; a missing job counts
		/// as not running.
		/// </summary>
		protected Boolean GetIsInProgress()
		{
			if(null == InnerJobUtility)
			{
				return false;
			}

			if(InnerJobUtility.GetIsJobRealRunning())
			{
				return true;
			}
			return false;
		}

		protected int GetProgress()
		{
			if(null == InnerJobUtility)
			{
				return 0;
			}
			return InnerJobUtility.JobStatus.Progress;
		}

		/// <summary>
		/// The base item shows no status text; subclasses supply it.
		/// </summary>
		protected virtual string GetProcessInfo()
		{
			return string.Empty;
		}

		/// <summary>
		/// Both overloads always allow execution; the parameterless one is the can-execute callback
		/// of OpenMenuCommand.
		/// </summary>
		protected bool CanExcute(object parameter)
		{
			return true;
		}

		protected bool CanExcute()
		{
			return true;
		}

		protected void JobStatus_JobStartEventHandler(object sender, JobStatusChangedEventArgs e)
		{
			this.ResetProgressProperties();
		}

		protected void JobStatus_JobEndEventHandler(object sender, JobStatusChangedEventArgs e)
		{
		}

		/// <summary>
		/// Only DateEventArgs trigger a refresh of the job status; any other EventArgs are just
		/// logged.
		/// </summary>
		private void DateEventHandler(object sender, EventArgs e)
		{
			BackItUp.NLogger.LogHelper.UILogger.DebugFormat("DateEventHandler");
			if (e is DateEventArgs && null != this.InnerJobUtility)
			{
				this.InnerJobUtility.JobStatus.RefreshState();
			}
		}

		/// <summary>
		/// Progress and status text are refreshed only once TotalCount is above zero, so until the
		/// job has counted items the previous values stay. A UIState change also recomputes the
		/// running and notification flags. Other property names are ignored.
		/// </summary>
		protected virtual void JobStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
				case "UIState": 
					if(InnerJobUtility.JobStatus.TotalCount > 0)
					{
    					Progress = GetProgress();
    					ProcessInfo = GetProcessInfo();
					}
					IsInProgress = GetIsInProgress();
					IsNotificationExist = GetIsNotificationIconExist();
					break;
				case "TotalCount":
				case "TotalSize":
				case "FinishedCount":
				case "RemainingSize":
				case "RemainingTime":
				case "Progress":
					if(InnerJobUtility.JobStatus.TotalCount > 0)
					{
    					Progress = GetProgress();
    					ProcessInfo = GetProcessInfo();
					}
					break;
			}
		}

		/// <summary>
		/// Starts the job. Then, on a delegate run asynchronously, it waits 200 ms, closes the menu
		/// and publishes UIJobActionEvent for this item; EndInvoke in the callback completes that
		/// asynchronous call.
		/// </summary>
		protected virtual void OnRun()
		{
            if (this.InnerJobUtility != null)
            {
                CommonUtility.JobUtility.StartOneJobCommand(this.InnerJobUtility);
            }

			var action = new Action(() =>
			{
				System.Threading.Thread.Sleep(200);
				IsOpenMenu = false;
				if (this.eventAggregator != null)
				{
					this.eventAggregator.GetEvent<UIJobActionEvent>().Publish(new UIJobActionEventArgs(this));
				}
			});

			action.BeginInvoke((ar) =>
			{
				action.EndInvoke(ar);
			}, action);
		}

		/// <summary>
		/// Force-stops the job and, once ForceStop invokes the callback, sends a tracking record
		/// built from the cancel values for the job type. It then closes the menu after 200 ms on
		/// an asynchronous delegate, as OnRun does.
		/// </summary>
		protected virtual void OnCancel()
		{
            if (this.InnerJobUtility != null)
            {
                var ellemex = CommonUtility.JobUtility.JobTypeToEllemexGuideCancelOperation(this.InnerJobUtility.Type);
                EllemexGuideTracking tracking = new EllemexGuideTracking(ellemex.Item1, ellemex.Item2, ellemex.Item3, ellemex.Item4, 0, 0, string.Empty, string.Empty);
                DataManager.UIJobManagerInstance.ForceStop(this.InnerJobUtility, () =>
                {
                    EllemexAPIWrapper.EllemexGuideHelper.SendEllemexGuideTracking(tracking);
                });
            }
			var action = new Action(() =>
			{
				System.Threading.Thread.Sleep(200);
				IsOpenMenu = false;
                
			});

			action.BeginInvoke((ar) =>
			{
				action.EndInvoke(ar);
			}, action);
		}

		/// <summary>
		/// Edit and delete do nothing in the base item; subclasses override them.
		/// </summary>
		protected virtual void OnEdit()
		{
		}

		protected virtual void OnDelete()
		{

		}

		/// <summary>
		/// Publishes JobDetailEvent carrying this item, for whichever listener shows the details.
		/// </summary>
		protected virtual void OnDetail()
        {
            if (this.eventAggregator != null)
            {
                this.eventAggregator.GetEvent<JobDetailEvent>().Publish(new JobDetailEventArgs { UIJobItem = this });
            }
        }

        /// <summary>
        /// Sends a fixed tracking record; the online item's delete handler calls it before asking
        /// the user.
        /// </summary>
        protected void SendEllemexGuideTrackingForDelete()
        {
            EllemexAPIWrapper.EllemexGuideHelper.SendEllemexGuideTracking(new EllemexGuideTracking(2, 7, 0, 0, 0, 0, string.Empty, string.Empty));
        }

        /// <summary>
        /// Base items have no limitation, so the check always passes.
        /// </summary>
        public virtual bool CheckLimitationAndGuideToUpgrade()
		{
            return true;
        }

        #endregion Functions
        #region Dispose
        
		/// <summary>
		/// Set once disposal has run, so that repeated Dispose calls or the finalizer do nothing
		/// more.
		/// </summary>
		protected bool _alreadyDisposed = false;
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Handlers are detached only when this is called from Dispose; the finalizer passes false
		/// and touches no other objects.
		/// </summary>
		protected virtual void Dispose(bool isDisposing)
		{
			if (_alreadyDisposed)
				return;

			if (isDisposing)
			{
				innerJobUtility.JobStatus.JobStartEventHandler -= this.JobStatus_JobStartEventHandler;
				innerJobUtility.JobStatus.JobEndEventHandler -= this.JobStatus_JobEndEventHandler;
				innerJobUtility.JobStatus.PropertyChanged -= this.JobStatus_PropertyChanged;

				DateEvent.SharedInstance.removeEventHandler(DateEventHandler);
			}

			_alreadyDisposed = true;
			
		}
        ~UIJobItem ()
        {
            Dispose(false);
        }
		#endregion
	}
}
