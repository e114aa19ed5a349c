/*
 * Event handler type and arguments for an order item's Completed event. The arguments carry the
 * finished item, which can still be replaced after construction.
 */
using System;
using System.Security.Cryptography;

namespace BackItUp.Infrastructure.Threads
{
	#region OderCompletedEventArgs
	public delegate void OderCompletedEventHandler(object sender, OderCompletedEventArgs args);

	public class OderCompletedEventArgs : EventArgs
    {
        private IOrderItem orderItem = null;
        public IOrderItem OrderItem
        {
            get { return orderItem; }
            set { orderItem = value; }
        }
        
        public OderCompletedEventArgs(IOrderItem item)
        {
            
            OrderItem = item;
        }
    }

	#endregion
}
