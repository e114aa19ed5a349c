/*
 * A command that runs on a TController and can be stopped, compared with another command, and
 * asked its age.
 */
using System;

namespace Elnolin.Sdk.Helper
{
    public interface IControllerCommand<TController>
    {
        void Execute(TController controller);
        void Stop();
        bool IsStopped { get; }
        bool IsEqual(IControllerCommand<TController> other);
        TimeSpan Age { get; }
    }
}
