using Elnolin.Sdk.Helper;

namespace Elnolin.Helper
{
    /// <summary>
    /// A queued play-to command that waits until the device's controller is ready and then runs
    /// its action. The SDK's controller contract queues it; the hub implements it.
    /// </summary>
    public interface IWaitForControllerAndInvokeCommand<TController> : IControllerCommand<TController>
    {
    }
}
