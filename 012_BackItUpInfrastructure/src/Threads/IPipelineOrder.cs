using System;
using System.Collections.ObjectModel;

namespace BackItUp.Infrastructure.Threads
{
    /// <summary>
    /// An order of the pipeline: its items run one after another on a worker of the factory.
    /// </summary>
    public interface IPipelineOrder
    {
        event OderCompletedEventHandler Completed;
        event EventExceptionHappenedHandler ExceptionHappened;

        uint ID { get; }
        string Name { get; }
        string Description { get; }
        object DataContext { get; set; }
        Collection<IOrderItem> OrderItems { get; set; }

        bool RaiseCompleted(BackItUpResult oderResult);
        void RaiseExceptionHappenedEvent(Exception ex);
    }
}
