/*
 * None is zero, so a default value carries no message. Every later member takes the next integer
 * in declaration order, so inserting or reordering members changes the numbers the other processes
 * receive.
 */
namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Messages that the processes sharing the media library broadcast to each other.
    /// </summary>
    public enum SimpleIpcMessage
    {
        None = 0,
        MediaLibraryUpdated,
        RefreshedByOtherProcess,
        OnLibraryTagChanged,
        MedialibSavingWork,
        MedialibFinishedSaving,
        StartSmmSynchronize,
        StartNextSmmSynchronize,
        StartingSmmSynchronize,
        TaskMustRefresh,
        TaskFinished,
        ThumbnailUpdateIsRunning,
        ThumbnailsMayUpgrade,
        ThumbnailCorruption,
        ThumbnailDatabaseResetRequired,
        Thumbnails,
        KwikBlockThumbnailExtraction,
        ResumeThumbnailExtraction,
        BlockScanningButIsWiteLocking,
        StopBlockScanning,
    }
}
