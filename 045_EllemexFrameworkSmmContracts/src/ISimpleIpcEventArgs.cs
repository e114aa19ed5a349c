/*
 * Pairs a broadcast SimpleIpcMessage with the id of the sender.
 */
namespace Ellemex.Framework.SmmContracts
{
    public interface ISimpleIpcEventArgs
    {
        SimpleIpcMessage Message { get; }

        int SenderId { get; }
    }
}
