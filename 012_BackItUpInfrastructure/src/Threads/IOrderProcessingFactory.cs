namespace BackItUp.Infrastructure.Threads
{
    /// <summary>
    /// Processing a order, execute its method parameter, raise Completed event when done
    /// </summary>
    public interface IOrderProcessingFactory
    {
        /// <summary>
        /// Orders are booked as IPipelineOrder, and execution is reported back through the item's
        /// Completed event.
        /// </summary>
        bool IsRunning { get; }

        void CancelAllOrders(string name = null);
        void BookAnOrder(IPipelineOrder oder);
        /// <summary>
        /// Start accept order and raise order completed when a order execution done if this factory not working
        /// </summary>
        /// <returns>returns True while it can be working as workIndex is available between [0,MaxHierarchy]</returns>
        bool StartOrderProcessing();
        /// <summary>
        /// Stop accepting order while working , it would auto execute next order available
        /// </summary>
        /// <returns>returns True while it can be exited as always working index > 0</returns>
        bool StopOrderProcessing();
    }
    /// <summary>
    /// Lowest level of 'IPipelineOrder'. Process the Start command until completed as it haven't abort command
    /// </summary>
    public interface IOrderProcessingWorker
    {
        bool IsWorking { get; }
        string WorkingOrderName { get; }

        /// <summary>
        /// The result tells whether the worker took the order. Abort and Stop are separate calls.
        /// </summary>
        bool Assign(IPipelineOrder oder);
        void Abort();
        void Stop();
    }
}
