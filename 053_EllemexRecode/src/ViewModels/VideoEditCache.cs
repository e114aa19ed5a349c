using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// A snapshot of the edits (trim, crop, rotation, split by chapter) of every title of a media
    /// source, taken when editing starts; Restore puts them back when the user cancels.
    /// </summary>
    public class VideoEditCache
    {
        private readonly List<Tuple<IMediaItem, TrimRange, CropRect, int, bool>> _items = new List<Tuple<IMediaItem, TrimRange, CropRect, int, bool>>();

        public VideoEditCache(IMediaSource mediaSource)
        {
            if (mediaSource == null)
            {
                return;
            }
            foreach (var item in mediaSource.MediaTitles(true).OfType<IMediaItem>())
            {
                var trim = item.Trim != null ? new TrimRange { Start = item.Trim.Start, End = item.Trim.End } : null;
                var crop = item.Crop != null ? new CropRect(item.Crop.Left, item.Crop.Top, item.Crop.Right, item.Crop.Bottom) : null;
                _items.Add(Tuple.Create(item, trim, crop, item.Rotate, item.IsSpliteByChapter));
            }
        }

        public void Restore()
        {
            foreach (var entry in _items)
            {
                entry.Item1.Trim = entry.Item2;
                entry.Item1.Crop = entry.Item3;
                entry.Item1.Rotate = entry.Item4;
                entry.Item1.IsSpliteByChapter = entry.Item5;
            }
        }
    }
}
