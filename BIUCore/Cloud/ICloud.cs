using BackItUp.OnlineService;

namespace BIUCore.Cloud
{
    /// <summary>
    /// An online storage account: its user, its space and the notifications of its operations.
    /// The refresh argument asks the service again rather than answering from what was read last.
    /// </summary>
    public interface ICloud
    {
        bool IsSignedIn { get; }

        CloudStorageProvider CloudProvider { get; }

        event CloudNotifyEventHandler Notify;

        string GetAccountIdentification(bool refresh);

        string GetFirstName(bool refresh);

        string GetLastName(bool refresh);

        long GetUsedSpace(bool refresh);

        long GetTotalSpace(bool refresh);
    }
}
