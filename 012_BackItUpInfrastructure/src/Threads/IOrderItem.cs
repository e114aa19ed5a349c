using System;

namespace BackItUp.Infrastructure.Threads
{
    /// <summary>
    /// Represents all of the orders that require processing
    /// </summary>
    public interface IOrderItem
    {
		/// <summary>
		/// To indicator that the oder is completed
		/// </summary>
		event OderCompletedEventHandler Completed;
        /// <summary>
        /// Raised through RaiseAbort. Unlike Completed, it carries no order item or result.
        /// </summary>
        event EventHandler Abort;
        /// <summary>
		/// Get the oder ID
		/// </summary>
		uint ID { get; }
        /// <summary>
        /// Get the Name of the oder
        /// </summary>
        string Name { get; }
        /// <summary>
		/// Get the parameters of a method
		/// </summary>
        object[] MethodParameters { get; }

        /// <summary>
        /// Settable, so a caller can attach its own state to the order.
        /// </summary>
        object DataContext { get; set; }

        /// <summary>
		/// Execute a method
		/// </summary>
		/// <returns>returns the execute result, see 'ProcessingResult'</returns>
		BackItUpResult ExecuteMethod();
        /// <summary>
        /// Raise 'Completed' event
        /// </summary>
        bool RaiseCompleted(BackItUpResult myResult);
        /// <summary>
        /// Raise 'Abort' event
        /// </summary>
        void RaiseAbort();
    }
}
