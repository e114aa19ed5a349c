/*
 * Maps a TaskType to a concrete task, either from new TaskParameter values or from a saved config
 * file path, and builds DownloadData objects; only TaskType.Download is supported, and any other
 * type is traced and returns null.
 */
using System.Diagnostics;
using NetworkFileTransferLibrary.Download;
using NetworkFileTransferLibrary.Helper;

namespace NetworkFileTransferLibrary
{
    internal static class TaskFactory
    {
        public static TransferTask Create(TaskType type, TaskParameter taskInfo)
        {
            switch (type)
            {
                case TaskType.Download:
                    return new DownloadTask(taskInfo);
                default:
                    // CreateTask in the manager passes this null on to its caller instead of
                    // throwing.
                    Trace.TraceWarning("Don't support task type - {0}", type);
                    return null;
            }
        }

        public static TransferTask Create(TaskType type, string configFile)
        {
            switch (type)
            {
                case TaskType.Download:
                    return new DownloadTask(new ConfigFile(configFile));
                default:
                    Trace.TraceWarning("Don't support task type - {0}", type);
                    return null;
            }
        }

        public static DownloadData CreateDownloadData(string config)
        {
            return new DownloadData(config);
        }

        public static DownloadData Create(long start, long end, long current)
        {
            return new DownloadData(start, end, current);
        }
    }
}
