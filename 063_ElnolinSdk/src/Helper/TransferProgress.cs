/*
 * Two enums: the state of a transfer and how a transfer ended.
 */
namespace Elnolin.Sdk.Helper
{
    public enum TransferState
    {
        Started = 0,
        Stopped,
        InProgress
    }
    
    public enum TransferResult
    {
        Eject = 0,
        Abort,
        Completed,
        None
    }
}
