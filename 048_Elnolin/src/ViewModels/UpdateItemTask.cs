/*
 * Runs a generic batch task that processes a snapshot of items, one item per chunk, and reports
 * its progress to a shared progress view model. The constructor copies and counts the items, then
 * registers the task. OnTaskStarted must run before ProcessChunk, because the enumerator is only
 * created there. Each ProcessChunk call moves to the next item and handles it. Processing stops
 * when the items run out, an exception escapes, or the task is aborted. After each item, change
 * notifications drive the TotalProgress and TotalRemainTime values shown in the UI.
 * OnTaskCompleted passes all items to the finished callback and unregisters the task on the
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;
using Ellemex.Framework.SmmBasics;
using Ellemex.Library;

namespace Elnolin.ViewModels
{
	class UpdateItemTask<T> : Task, IProgressInfo, INotifyPropertyChanged
	{
		public static bool IsInprogress { get; set; }

		private readonly IProgressInfoViewModel progressInfoViewModel = CompositionHelper.Default.Container.GetExportedValue<IProgressInfoViewModel>();

		protected bool isAbort = false;

		private IEnumerable<T> mediaItems;
		private Action<T> processAction;
		private Action<IEnumerable<T>> finishedAction;

		private IEnumerator<T> enumerator;
		private DateTime startTime;
		private int totalCount;
		private int finishedCount;

		public UpdateItemTask(IEnumerable<T> mediaItems, Action<T> processAction, Action<IEnumerable<T>> finishedAction)
			: base(TaskPriority.ModeratelyHigh)
		{
			if (mediaItems == null)
			{
				throw new ArgumentNullException("mediaItems");
			}

			// The list is a snapshot, so enumeration and the finished callback see the same items
			// even if the caller's sequence later changes.
			this.mediaItems = new List<T>(mediaItems);
			this.processAction = processAction;
			this.finishedAction = finishedAction;

			// Fixed at construction; this is the denominator of TotalProgress.
			this.totalCount = mediaItems.Count();
			this.finishedCount = 0;

			// The task registers as soon as it is constructed, before it starts.
			this.progressInfoViewModel.Add(this);
		}

		public override void Abort()
		{
			base.Abort();
			this.isAbort = true;
		}

		/// <summary>
		/// Returns true to ask for another chunk. It returns false once the items run out, once the
		/// task is aborted, or after any exception from an item's action, which ends the remaining
		/// items.
		/// </summary>
		protected override bool ProcessChunk()
		{
			if (this.IsAborted)
			{
				return false;
			}

			try
			{
				if (enumerator.MoveNext())
				{
					OnAction(enumerator.Current);
					finishedCount++;
					// The handler is copied to a local, so an unsubscribe between the null check
					// and the call cannot cause a null call.
					PropertyChangedEventHandler handler = this.PropertyChanged;

					if (handler != null)
					{
						handler(this, new PropertyChangedEventArgs("TotalProgress"));
						handler(this, new PropertyChangedEventArgs("TotalRemainTime"));
					}

					return true;
				}
			}
			catch (Exception ex)
			{
				Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
			}

			return false;
		}

		protected override void OnTaskStarted()
		{
			base.OnTaskStarted();

			this.enumerator = this.mediaItems.GetEnumerator();
			this.startTime = DateTime.Now;
		}

		protected override void OnTaskCompleted()
		{
			try
			{
				base.OnTaskCompleted();
				// After an abort, finishedAction still receives the full list, including items
				// that were never processed.
				this.enumerator = null;

				if (this.finishedAction != null)
				{
					this.finishedAction(this.mediaItems);
				}
			}
			catch (Exception ex)
			{
				Ellemex.Framework.MediaLibrary.Helper.MHStackTrace.Instance.Trace(ex);
			}

			// This is outside the try block, so the task leaves the progress view even when the
			// finished callback throws.
			App.Current.Dispatcher.BeginInvoke((Action)(() =>
			{
				this.progressInfoViewModel.Remove(this);
			}));
		}

		protected virtual void OnAction(T mediaItem)
		{
			if (processAction != null)
			{
				processAction(mediaItem);
			}
		}

		#region Implements IProgressInfo

		public event PropertyChangedEventHandler PropertyChanged;

		public string Description
		{
			get
			{
				return Elnolin.Resources.Strings.IDS_UPDATING_SONG_INFORMATION;
			}
		}

		public string ProgressInfo
		{
			get
			{
				return string.Empty;
			}
		}

		public string ProgressDetails
		{
			get
			{
				return string.Empty;
			}
		}

		public string ProgressBubble
		{
			get
			{
				return string.Empty;
			}
		}

		public int TotalProgress
		{
			get
			{
				if (this.totalCount == 0)
				{
					return 0;
				}

				// The integer division truncates: with 2 of 3 items done, 200 / 3 gives 66.
				return this.finishedCount * 100 / this.totalCount;
			}
		}

		public bool IsIndeterminate
		{
			get
			{
				return false;
			}
		}

		public bool IsCancelButtonHidden
		{
			get
			{
				return false;
			}
		}

		public bool IsSuccessfullyDone
		{
			get
			{
				return false;
			}
		}

		public bool HasTotalRemainTime
		{
			get
			{
				return true;
			}
		}

		public TimeSpan TotalRemainTime
		{
			get
			{
				if (this.TotalProgress == 0)
				{
					return TimeSpan.Zero;
				}
				else
				{
					// Extrapolates linearly: with 30 s elapsed at 25 %, 30000 / 25 * 75 = 90000
					// ms, so 90 s remain. TotalMilliseconds is a double, so the division is not
					// truncated.
					return TimeSpan.FromMilliseconds((DateTime.Now - this.startTime).TotalMilliseconds / TotalProgress * (100 - TotalProgress));
				}
			}
		}

		public ICommand CancelCommand
		{
			get
			{
				// Each read returns a new command whose execution aborts this task.
				return new GenericCommand
				{
					CanExecuteCallback = (a) => true,
					ExecuteCallback = (a) =>
					{
						Abort();
					}
				};
			}
		}

		public ICommand GoBackCommand
		{
			get
			{
				return new GenericCommand
				{
					CanExecuteCallback = (a) => true,
					ExecuteCallback = (a) =>
					{
					}
				};
			}
		}

		public string ToolTip
		{
			get
			{
				return null;
			}
		}
		#endregion
	}
}
