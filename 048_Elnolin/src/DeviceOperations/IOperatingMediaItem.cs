namespace Elnolin.DeviceOperations
{
    using System;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.SmmContracts.MediaLibrary;

    /// <summary>
    /// A file being copied by a device transaction: its source, target folder and outcome.
    /// </summary>
    public interface IOperatingMediaItem
    {
        Uri Uri { get; }

        File FileEntity { get; set; }

        MediaKind MediaKind { get; }

        long FileSize { get; }

        string FileName { get; }

        string Extension { get; }

        string TargetPath { get; set; }

        ItemResult Result { get; set; }

        Uri ResultFile { get; set; }

        Uri SkippedFile { get; set; }

        bool IsDisplayResult { get; set; }
    }
}
