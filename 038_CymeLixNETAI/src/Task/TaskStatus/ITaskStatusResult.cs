using static CymeLix.NET.NativeLayer.AINativeWrapper;

namespace CymeLix.NET.AI.Task.TaskStatus
{
    public interface ITaskStatusResult 
    {
        /// <summary>
        /// Failure detail for the task; the status itself is tracked separately.
        /// </summary>
        Error Error { get; set; }  
    }

    /// <summary>
    /// Task lifecycle from Pending to Done; Failed, Canceled and Done end it.
    /// </summary>
    public enum Status
    {
        Pending,
        Running,
        Failed,
        Canceled,
        Done,
        // The service's own names for the two open states.
        PENDING = Pending,
        PROCESSING = Running,
    }
}
