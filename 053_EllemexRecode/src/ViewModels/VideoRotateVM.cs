/*
 * Edits a media item's rotation in a local field and writes it to the item only through
 * UpdateMediaItem, which ResetMediaItem also calls before switching items.
 */
using System;
using System.Windows.Input;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;

namespace Ellemex.Recode.ViewModels
{
	public class VideoRotateVM : NotifyPropertyBase
	{
		private int _rotate;

		private IMediaItem _mediaItem;

		public ICommand RotateCommand { get; set; }

		public int Rotate
		{
			get
			{
				return _rotate;
			}
			set
			{
				// One 360 adjustment covers RotateCommand's 90-degree steps: 270+90 gives 0, 0-90
				// gives 270.
				if (value < 0)
				{
					value += 360;
				}
				else if (value >= 360)
				{
					value -= 360;
				}
				if (_rotate != value)
				{
					Locator.Instance.MasterVM.liveGuide.Select(3, 7, 13, 0, 4, 0, "", "");
					_rotate = value;
					this.OnModifyed(this, EventArgs.Empty);
					ReportPropertyChanged("Rotate");
				}
			}
		}

		public event EventHandler OnModifyed = delegate
		{
		};

		public VideoRotateVM(IMediaItem mediaItem)
		{
			RotateCommand = new RelayCommand(delegate(object o)
			{
				// A parameter of "1" rotates +90; anything else, including null, rotates -90.
				Rotate = (((o != null && o.ToString() == "1") ? (Rotate + 90) : (Rotate - 90)));
			});
			ResetMediaItem(mediaItem);
		}

		public void ResetMediaItem(IMediaItem mediaItem)
		{
			if (_mediaItem != mediaItem)
			{
				UpdateMediaItem();
				_mediaItem = mediaItem;
				Rotate = ((_mediaItem != null) ? _mediaItem.Rotate : 0);
			}
		}

		public void UpdateMediaItem()
		{
			if (_mediaItem != null)
			{
				_mediaItem.Rotate = _rotate;
			}
		}

		public void RevertToOriginal()
		{
			// Fires even when the angle is already 0; a nonzero angle fires OnModifyed again
			// through Rotate.
			this.OnModifyed(this, EventArgs.Empty);
			Rotate = 0;
		}
	}
}
