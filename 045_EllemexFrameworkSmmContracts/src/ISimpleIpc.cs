using System;

namespace Ellemex.Framework.SmmContracts
{
    /// <summary>
    /// A broadcast channel that also reports the messages the other participants send.
    /// </summary>
    public interface ISimpleIpc : ISimpleBroadcast
    {
        /// <summary>
        /// Identifies this participant in the messages it sends.
        /// </summary>
        int SenderId { get; }

        event EventHandler<ISimpleIpcEventArgs> MessageReceived;
    }
}
