/*
 * Numbers, from 1 to 16, the commands of a server message protocol. These cover server creation
 * and quit, document path, export profile and target settings, export start, progress, abort,
 * failure and finish, samples, priority, logging, unhandled exceptions and dump creation.
 */
namespace SelleVan
{
    public enum TransCommandId
    {
        TransServerCreated = 1,
        TransDocPath = 2,
        TransExportProfile = 3,
        TransStartExport = 4,
        TransExportFailed = 5,
        TransExportProgress = 6,
        TransExportFinished = 7,
        TransSampleReceived = 8,
        TransTargetSetting = 9,
        TransExportAbort = 10,
        TransServerQuit = 11,
        TransPriorityChange = 12,
        TransLog = 13,
        TransUnhandledException = 14,
        TransStartCreatDump = 15,
        TransDumpCreated = 16
    }
}
