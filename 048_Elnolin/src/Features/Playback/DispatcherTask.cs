/*
 * Pairs a dispatcher operation with the TaskKind it was queued for; both values are fixed at
 * construction because the setters are private.
 */
using System.Windows.Threading;

namespace Elnolin.Features.Playback
{
    internal class DispatcherTask
    {
        internal DispatcherTask(TaskKind taskKind, DispatcherOperation operation)
        {
            TaskKind = taskKind;
            Operation = operation;
        }

        internal TaskKind TaskKind
        { get; private set; }

        internal DispatcherOperation Operation
        { get; private set; }
    }
}
