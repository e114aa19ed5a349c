/*
 * Edits a media item's trim range against a known duration, clamping start, end and length to it.
 * The range comes from the item on ResetMediaItem and goes back only through UpdateMediaItem; each
 * effective edit raises OnModifyed and notifies the dependent properties.
 */
using System;
using System.Windows.Input;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;

namespace Ellemex.Recode.ViewModels
{
	public class VideoTrimVM : NotifyPropertyBase
	{
		private TrimRange _trimRange;

		private IMediaItem _mediaItem;

		private TimeSpan _duration;

		public ICommand SetTrimStartCommand
		{
			get
			{
				// Each access builds a new command; non-TimeSpan parameters are ignored.
				return new RelayCommand(delegate(object o)
				{
					if (o is TimeSpan)
					{
						RangeStart = (TimeSpan)o;
					}
				});
			}
		}

		public ICommand SetTrimEndCommand
		{
			get
			{
				return new RelayCommand(delegate(object o)
				{
					if (o is TimeSpan)
					{
						RangeEnd = (TimeSpan)o;
					}
				});
			}
		}

		public event EventHandler OnModifyed = delegate
		{
		};

		public VideoTrimVM(IMediaItem mediaItem, TimeSpan duration)
		{
			// _duration is still zero here, so a non-zero SetDuration notifies again with real
			// bounds.
			ResetMediaItem(mediaItem);
			SetDuration(duration);
		}

		public void ResetMediaItem(IMediaItem mediaItem)
		{
			// A null _trimRange forces the first load; the old item gets the current range first,
			// and a null item gets a fresh TrimRange.
			if (_mediaItem != mediaItem || _trimRange == null)
			{
				UpdateMediaItem();
				_mediaItem = mediaItem;
				_trimRange = ((_mediaItem != null) ? _mediaItem.Trim : new TrimRange());
				ReportPropertyChanged("RangeStart");
				ReportPropertyChanged("RangeEnd");
				ReportPropertyChanged("RangeDuration");
			}
		}

		public void SetDuration(TimeSpan value)
		{
			if (_duration != value)
			{
				_duration = value;
				ReportPropertyChanged("RangeStart");
				ReportPropertyChanged("RangeEnd");
				ReportPropertyChanged("RangeDuration");
			}
		}

		public TimeSpan RangeDuration
		{
			get
			{
				return RangeEnd.Subtract(RangeStart);
			}
			set
			{
				// With duration 60s and start 10s: 20s sets end 30s, 55s overshoots to 60s, a
				// negative value sets end 10s.
				if (value.Ticks < 0)
				{
					RangeEnd = RangeStart;
				}
				else if (_trimRange.Start + value > _duration)
				{
					RangeEnd = _duration;
				}
				else
				{
					RangeEnd = _trimRange.Start + value;
				}
			}
		}

		public TimeSpan RangeStart
		{
			get
			{
				if (_trimRange.Start > _duration)
				{
					return _duration;
				}
				return _trimRange.Start;
			}
			set
			{
				if (_trimRange.Start != value)
				{
					if (value.Ticks < 0)
					{
						_trimRange.Start = new TimeSpan(0L);
					}
					else if (value > RangeEnd)
					{
						_trimRange.Start = RangeEnd;
					}
					else
					{
						_trimRange.Start = value;
					}
					this.OnModifyed(this, EventArgs.Empty);
					ReportPropertyChanged("RangeStart");
					ReportPropertyChanged("RangeDuration");
				}
			}
		}

		public TimeSpan RangeEnd
		{
			get
			{
				// End ticks of -1 mean the range runs to the media's end, so the duration is
				// reported.
				if (_trimRange.End.Ticks == -1)
				{
					return _duration;
				}
				return _trimRange.End;
			}
			set
			{
				if (value != _trimRange.End)
				{
					if (value < RangeStart)
					{
						_trimRange.End = RangeStart;
					}
					else
					{
						// Any end at or past the duration is stored as -1: with duration 10s,
						// setting 12s reads back 10s.
						_trimRange.End = ((value < _duration) ? value : TimeSpan.FromTicks(-1L));
					}
					this.OnModifyed(this, EventArgs.Empty);
					ReportPropertyChanged("RangeEnd");
					ReportPropertyChanged("RangeDuration");
				}
			}
		}

		public void UpdateMediaItem()
		{
			if (_mediaItem != null)
			{
				_mediaItem.Trim = _trimRange;
			}
		}

		public void RevertToOriginal()
		{
			// OnModifyed fires only for a non-empty old range; the reset reaches the item only
			// through UpdateMediaItem.
			if (_trimRange != null && !_trimRange.IsEmpty())
			{
				this.OnModifyed(this, EventArgs.Empty);
			}
			_trimRange = new TrimRange();
			ReportPropertyChanged("RangeStart");
			ReportPropertyChanged("RangeEnd");
			ReportPropertyChanged("RangeDuration");
		}
	}
}
