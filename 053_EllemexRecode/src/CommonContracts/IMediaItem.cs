using System;

namespace Ellemex.Recode.CommonContracts
{
    /// <summary>
    /// An item that can be played and edited: trimmed, cropped, rotated, split by chapter.
    /// </summary>
    public interface IMediaItem : IItem
    {
        long Duration { get; }

        TrimRange Trim { get; set; }

        CropRect Crop { get; set; }

        int Rotate { get; set; }

        bool IsSpliteByChapter { get; set; }
    }
}
