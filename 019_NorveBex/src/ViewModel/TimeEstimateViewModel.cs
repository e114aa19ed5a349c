/*
 * Tracks progress and time left for an operation across several drives: the total is drive count
 * times per-drive size, and each smoothed amount from SpeedBucket adds to the finished bytes and
 * recomputes the remaining time. Counts arrive from the collection's change event, from long
 * messages through the messenger, or from direct UpdateCount calls. StartCycle clears progress;
 * speed samples count only while ShowResult is false; CompleteCycle sets the final figures and
 * elapsed time and sets ShowResult, which stops further sample updates.
 */
using GalaSoft.MvvmLight;
using NorveBex.Util;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace NorveBex.ViewModel
{
	public class TimeEstimateViewModel : ViewModelBase
	{
		public SpeedBucket SpeedBucket { get; }

		private bool _showResult;
		public bool ShowResult
		{
			get => _showResult;
			set => Set(ref _showResult, value);
		}

		public StorageCapacityViewModel Finished { get; } = new StorageCapacityViewModel("F4");

		private long _finished;

		public StorageCapacityViewModel Remaining { get; } = new StorageCapacityViewModel("F4");

		private long _total;
		private long _remaining;
		private DateTimeOffset _beginTime;

		public StorageCapacityViewModel Total { get; } = new StorageCapacityViewModel("F4");

		public StorageCapacityViewModel IndividualTotal { get; } = new StorageCapacityViewModel("F4");

		private TimeSpan _resultTime;
		public TimeSpan ResultTime
		{
			get => _resultTime;
			set
			{
				_resultTime = value;
				// The custom format keeps only minutes and seconds, so an hour or more wraps, e.g.
				// 1:05:30 shows as 05:30.
				Result = ResultTime.ToString("mm\\:ss");
			}
		}

		private TimeSpan _timeRemaining;
		private TimeSpan TimeRemaining
		{
			get => _timeRemaining;
			set
			{
				_timeRemaining = value;
				Estimate = TimeRemaining.ToString("mm\\:ss");
				// Both strings embed Estimate, so their change is raised by hand whenever the
				// remaining time is set.
				RaisePropertyChanged(nameof(EstimateString));
				RaisePropertyChanged(nameof(VerifyString));
			}
		}

		private int _usbCount = 0;
		public  int USBCount
		{
			get { return _usbCount; }
			set { Set(ref _usbCount, value); }
		}

		private string _estimate;
		public  string Estimate
		{
			get => _estimate;
			set => Set(ref _estimate, value);
		}

		private string _actual;
		public string Result
		{
			get => _actual;
			set => Set(ref _actual, value);
		}

		public string EstimateString
		{
			get => string.Format(MUIUtil.LoadString("IDS_COPY_TIME_ESTIMATION"), Estimate);
		}

		public string VerifyString
		{
			get => string.Format(MUIUtil.LoadString("IDS_VERIFY_TIME_ESTIMATION"), Estimate);
		}

		public string DoneString
		{
            get => string.Format(MUIUtil.LoadString("IDS_DONE"), Finished.Capacity);
		}

		public string RemainingTimeString
		{
			get => string.Format(MUIUtil.LoadString("IDS_REMAINING"), Remaining.Capacity);
		}

		public string TotalString
		{
			get => string.Format(MUIUtil.LoadString("IDS_TOTAL"), Total.Capacity);
		}

		public string CopyInformation
		{
			get => $"{DoneString} / {RemainingTimeString} ( {TotalString} = {USBCount} * {IndividualTotal.Capacity} )";
		}

		public TimeEstimateViewModel(INotifyCollectionChanged collection)
		{
			this.TimeRemaining = TimeSpan.Zero;
			this.SpeedBucket = new SpeedBucket();
			this.SpeedBucket.OnSpeedSmoothed += this._speedBucket_OnSpeedSmoothed;
			collection.CollectionChanged += this.Collection_CollectionChanged;
			// Any long sent through this view model's messenger is taken as the new per-drive
			// size, and the drive count stays as it is.
			this.MessengerInstance.Register<long>(this, b => this.UpdateCount(null, b), true);
		}

		private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// The sender's current item count becomes the drive count; the per-drive size stays
			// unchanged.
			UpdateCount((sender as System.Collections.IList).Count, null);
		}

		private readonly object _lockObj = new object();

		private void _speedBucket_OnSpeedSmoothed(object sender, long e)
		{
			// Once a cycle has completed, later samples are ignored until StartCycle clears
			// ShowResult.
			if (this.ShowResult)
			{
				return;
			}

			// The lock serializes samples so the finished total and the remaining-time estimate
			// change together.
			lock (this._lockObj)
			{
				// The first sample of a cycle marks the start time that CompleteCycle measures
				// from.
				if (this._finished == 0)
				{
					this._beginTime = DateTimeOffset.Now;
				}

				if (this._finished == 0)
				{
					this._endTime = DateTimeOffset.Now;
				}

				this._finished += e;
				this._remaining = this._total - this._finished;
				this.Finished.SizeInBytes = this._finished;
				this.Remaining.SizeInBytes = this._remaining;
				// Remaining bytes divided by the latest smoothed amount, at least 1, e.g.
				// 800,000,000 left with e = 8,000,000 gives 100.
				double seconds = (double)this._remaining / Math.Max(e, 1);
				// Zero means nothing is left, and the shown time then grows by one second per
				// sample.
				if (seconds.Equals(0))
				{
					this.TimeRemaining += TimeSpan.FromSeconds(1);
				}
				else if (seconds - this.TimeRemaining.TotalSeconds > 60d)
				{
					this.TimeRemaining += TimeSpan.FromSeconds(10);
				}
				else
				{
					// Drops, and rises of up to a minute, are taken directly.
					this.TimeRemaining = TimeSpan.FromSeconds(seconds);
				}

				this.RaisePropertyChanged(nameof(CopyInformation));
			}
		}

		public void UpdateCount(int? usbCount, long? individualTotal)
		{
			if (usbCount != null)
			{
				USBCount = (int)usbCount;
			}

			if (individualTotal != null)
			{
				IndividualTotal.SizeInBytes = (long)individualTotal;
			}
			// E.g. 4 drives of 2 GB each give a total of 8 GB, all of it shown as remaining.
			_total = IndividualTotal.SizeInBytes * USBCount;
			Total.SizeInBytes = _total;
			Remaining.SizeInBytes = _total;
			_remaining = _total;
			Finished.SizeInBytes = 0;
			RaisePropertyChanged(nameof(CopyInformation));
		}

		public void StartCycle()
		{
			// Clears the samples and shown progress; _finished back at zero makes the next sample
			// restart the clock.
			this.SpeedBucket.Reset();
			Remaining.SizeInBytes = 0;
			TimeRemaining = TimeSpan.Zero;
			Finished.SizeInBytes = 0;
			this._finished = 0;
			this.ShowResult = false;

			RaisePropertyChanged(nameof(CopyInformation));
		}

		private DateTimeOffset _endTime;
		public void CompleteCycle(int count)
		{
			ShowResult = true;
			// _endTime is used only when it is later than _beginTime; otherwise the current time
			// ends the span.
			ResultTime = ((_endTime > this._beginTime) ? this._endTime : DateTimeOffset.Now) - this._beginTime;
			// Fewer drives done than counted, e.g. 3 of 4 at 2 GB each, gives 6 GB finished and 2
			// GB remaining.
			if (USBCount != count)
			{
				Remaining.SizeInBytes = IndividualTotal.SizeInBytes * (USBCount - count);
				this._finished = IndividualTotal.SizeInBytes * count;
				this._remaining = IndividualTotal.SizeInBytes * (USBCount - count);
				TimeRemaining = TimeSpan.Zero;
				Finished.SizeInBytes = _finished;
			}
			else
			{
				// Every drive is done, so the whole total counts as finished and nothing remains.
				Remaining.SizeInBytes = 0;
				this._finished = _total;
				this._remaining = 0;
				TimeRemaining = TimeSpan.Zero;
				Finished.SizeInBytes = _finished;
			}

			RaisePropertyChanged(nameof(CopyInformation));
		}
	}
}
