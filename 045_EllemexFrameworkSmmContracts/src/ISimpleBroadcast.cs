namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// Sends a message to every process that listens on the same channel.
    /// </summary>
    public interface ISimpleBroadcast
    {
        void Broadcast(SimpleIpcMessage message);
    }
}
