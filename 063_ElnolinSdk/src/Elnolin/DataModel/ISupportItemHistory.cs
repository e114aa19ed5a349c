/*
 * An item's backup and history file paths, whether history is enabled, and a setter for the edit
 * step count.
 */
namespace Elnolin.DataModel
{
    public interface ISupportItemHistory
    {
        bool IsEnabled { get; }

        string BackupOriginalFilePath { get; }

        string BackupOriginalThumbnailPath { get; }

        string HistoryFilePath { get; }

        void SetEditSteps(int value);
    }
}
