/*
 * Holds an editable copy of a media item's crop margins and writes it back to the item only
 * through UpdateMediaItem, which also runs when the item is switched. Each edge setter clamps the
 * value, raises OnModifyed and reports the change. After a reset or revert, all four edges are
 * reported again.
 */
using System;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// The crop of the title being edited (pixels cut at each edge). Like the trim, it is kept
    /// here while editing and written to the item by UpdateMediaItem.
    /// </summary>
    public class VideoCropVM : NotifyPropertyBase
    {
        private IMediaItem _mediaItem;

        /// <summary>
        /// A private copy, never the item's own CropRect, so edits leave the item untouched until
        /// UpdateMediaItem writes them back.
        /// </summary>
        private CropRect _cropRect = new CropRect();

        public event EventHandler OnModifyed = delegate
        {
        };

        public VideoCropVM(IMediaItem mediaItem)
        {
            ResetMediaItem(mediaItem);
        }

        public void ResetMediaItem(IMediaItem mediaItem)
        {
            // Switching items first writes the pending crop to the previous item, so its edits are
            // kept. Passing the same item again does nothing, and a null item gives an empty crop.
            if (_mediaItem != mediaItem)
            {
                UpdateMediaItem();
                _mediaItem = mediaItem;
                var crop = _mediaItem != null ? _mediaItem.Crop : null;
                _cropRect = crop != null ? new CropRect(crop.Left, crop.Top, crop.Right, crop.Bottom) : new CropRect();
                ReportAll();
            }
        }

        public int Left
        {
            get { return _cropRect.Left; }
            set { SetEdge(ref _cropRect.Left, value, "Left"); }
        }

        public int Top
        {
            get { return _cropRect.Top; }
            set { SetEdge(ref _cropRect.Top, value, "Top"); }
        }

        public int Right
        {
            get { return _cropRect.Right; }
            set { SetEdge(ref _cropRect.Right, value, "Right"); }
        }

        public int Bottom
        {
            get { return _cropRect.Bottom; }
            set { SetEdge(ref _cropRect.Bottom, value, "Bottom"); }
        }

        private void SetEdge(ref int edge, int value, string propertyName)
        {
            // A negative input is stored as zero, so -5 becomes 0. Setting an edge to the value it
            // already holds raises neither OnModifyed nor a property change.
            value = Math.Max(0, value);
            if (edge != value)
            {
                edge = value;
                OnModifyed(this, EventArgs.Empty);
                ReportPropertyChanged(propertyName);
            }
        }

        public void UpdateMediaItem()
        {
            if (_mediaItem != null)
            {
                _mediaItem.Crop = new CropRect(_cropRect.Left, _cropRect.Top, _cropRect.Right, _cropRect.Bottom);
            }
        }

        /// <summary>
        /// OnModifyed fires only if the crop was not already empty, while the property changes are
        /// reported either way. The item keeps its stored crop until UpdateMediaItem runs.
        /// </summary>
        public void RevertToOriginal()
        {
            if (!_cropRect.IsEmpty)
            {
                OnModifyed(this, EventArgs.Empty);
            }
            _cropRect = new CropRect();
            ReportAll();
        }

        private void ReportAll()
        {
            ReportPropertyChanged("Left");
            ReportPropertyChanged("Top");
            ReportPropertyChanged("Right");
            ReportPropertyChanged("Bottom");
        }
    }
}
