/*
 * Base for the main-screen view models. Changes to the IsActive and OverlayIsActive dependency
 * properties are routed to virtual hooks that derived classes override. OnLoaded is queued on the
 * dispatcher during construction, and each instance subscribes to the application Exit event so
 * that it disposes itself. Cancel goes through ConfirmCancel, which may ask before discarding
 * WAITING jobs and then deletes them on a background thread.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Helper.JobProcessing;
using Ellemex.Recode.Resources;

namespace Ellemex.Recode.ViewModels
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public class MainVMBase : ViewModelBase, IDisposable, IDefaultButtonFocus
	{
		private bool _disposed;

		// Event from IDefaultButtonFocus-Interface
		public event MoveFocusToDefaultButton MoveFocusToDefaultButtonEvent = delegate { };
		public void FireMoveFocusToDefaultButtonEvent(object sender, EventArgs args)
		{
			MoveFocusToDefaultButtonEvent(sender, EventArgs.Empty);
		}

		/// <summary>
		/// MasterVM flips this flag when its CurrentViewModel changes, so OnActivated and
		/// OnDeactivated track which screen is shown.
		/// </summary>
		public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
			"IsActive", typeof(bool), typeof(MainVMBase),
			new PropertyMetadata((d, e) =>
			{
				var vmBase = (MainVMBase)d;
				if (vmBase.IsActive)
					vmBase.OnActivated();
				else
					vmBase.OnDeactivated();
			}));

		/// <summary>
		/// The master's home button is requeried before the derived hook runs, because the home
		/// command's can-execute depends on OverlayIsActive.
		/// </summary>
		public static readonly DependencyProperty OverlayIsActiveProperty = DependencyProperty.Register(
			"OverlayIsActive", typeof(bool), typeof(MainVMBase),
			new UIPropertyMetadata(false, (d, e) =>
			{
				Locator.Instance.MasterVM.EnableOrDisableHomeButton();
				var mainVMBase = (MainVMBase)d;
				mainVMBase.OnOverlayIsActiveChanged();
			}));

		public static readonly DependencyProperty OverlayTypeProperty = DependencyProperty.Register(
			"OverlayType", typeof(string), typeof(MainVMBase));

		private string _title;

		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		protected MainVMBase()
		{
			// Dispose(true) removes this subscription again.
			Application.Current.Exit += OnExit;

			// BeginInvoke defers OnLoaded until the dispatcher processes its queue, so the derived
			// constructor has finished before the virtual call runs.
			this.Dispatcher.BeginInvoke(new Action(delegate()
													{
														this.OnLoaded();
													}));
		}

		public virtual string Title
		{
			get { return _title; }
			set
			{
				_title = value;
				ReportPropertyChanged("Title");
			}
		}

		public bool IsActive
		{
			get { return (bool)GetValue(IsActiveProperty); }
			set { SetValue(IsActiveProperty, value); }
		}

		/// <summary>
		/// Informs the view model that the canceling action has been performed.<br />
		/// For example, when the user clicked Cancel or Back
		/// </summary>
		public virtual bool Cancel()
		{
			// Returns false only when the user declines to discard WAITING jobs.
			return ConfirmCancel();
		}

		protected virtual void OnActivated()
		{
		}

		protected virtual void OnDeactivated()
		{
		}

		protected virtual void OnOverlayIsActiveChanged()
		{
		}


		public virtual void OnAppClosing()
		{

		}

		public bool OverlayIsActive
		{
			get { return (bool)GetValue(OverlayIsActiveProperty); }
			set { SetValue(OverlayIsActiveProperty, value); }
		}

		public string OverlayType
		{
			get { return (string) GetValue(OverlayTypeProperty); }
			set { SetValue(OverlayTypeProperty, value); }
		}

		protected virtual void OnLoaded() { }

		public virtual bool CanClose()
		{
			return true;
		}

		public virtual bool CanLeave()
		{
			return true;
		}

		protected bool ConfirmCancel()
		{
			// Only WAITING jobs in ActiveJobs are collected; jobs in other states are untouched.
			List<JobVMBase> jobsToCancel = JobStack.ActiveJobs.Items.Where(a => a.State == RecodeJobState.WAITING).ToList();
			if (jobsToCancel.Count > 0)
			{
				// In Terminating mode the jobs are discarded without asking.
				if (JobStack.CurrentMode != JobStackMode.Terminating)
				{
					// The warning flag is passed by ref so the message box can read and update the
					// quiet-discard option. Answering No aborts the cancel and leaves the jobs in
					// place.
					if (
							!RecodeMessageBox.ShowYesNo(StringLoader.Load("idsDiscardingNewJobsMessage"),
							StringLoader.Load("idsDiscardingNewJobsTitle"),
							ref Locator.Options.Warnings.QuietDiscardJob))
					{
						return false;
					}
				}

				// Deletion runs on a background thread under a lock on JobStack, and the method
				// returns true without waiting for it to finish.
				new Thread(
					() =>
					{
						lock (JobStack)
						{
							foreach (JobVMBase job in jobsToCancel)
							{
								JobStack.DeleteStackItem(job);
							}
						}
					})
				{ IsBackground = true }.Start();
			}
			return true;
		
		}

		private void OnExit(object sender, ExitEventArgs e)
		{
			Dispose();
		}

		#region IDisposable
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool releaseManagedResources)
		{
			if (!_disposed)
			{
				if (releaseManagedResources)
					Application.Current.Exit -= OnExit;
			}
			// _disposed is set on every call, so a second Dispose does nothing.
			_disposed = true;
		}
		#endregion IDisposable
	}
}
