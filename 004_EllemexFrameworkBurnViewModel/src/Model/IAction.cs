using System;

namespace Ellemex.Framework.Burn.ViewModel
{
    /// <summary>
    /// One action on the context's target device. Execute returns false when the context refuses
    /// to start it (another action runs); the end is reported through the context.
    /// </summary>
    public interface IAction : IDisposable
    {
        ActionType ActionType { get; }

        bool Execute();

        void Abort();
    }
}
