using System;
using System.Collections;

namespace SelleVan.Common
{
	/// <summary>
	/// This is the Forward listener for the TraceManager. It has a collection of listeners andf it
	/// will forward the message to these listeners.
	/// </summary>
	public class ForwardListener : IListener
	{
		//this is the listener collection
		ArrayList _listeners = new ArrayList();

		#region Constructors

		/// <summary>
		/// Constructor of ForwardListner.
		/// </summary>
		public ForwardListener()
		{
		}

		#endregion

		#region Public methods

		/// <summary>
		/// add a listener to the listener collection.
		/// </summary>
		/// <param name="listener">the listener will be added to the listener collection.</param>
		public void Add(IListener listener)
		{
			// The list object is its own lock, so Add cannot run while another thread forwards to
			// the listeners.
			lock(_listeners)
			{
				_listeners.Add(listener);
			}
		}

        public void Close()
        {
            lock (_listeners)
            {
                foreach (IListener listener in _listeners)
                {
                    // Each listener is closed in the order it was added, and one that throws stops
                    // the listeners after it from closing.
                    listener.Close();
                }
            }
        }

		/// <summary>
		/// Forward a TraceEvent to all listeners.
		/// </summary>
		/// <param name="traceEvent"> </param>
		/// <exception cref="System.ArgumentNullException">Throws ArgumentNullException for a null traceEvent.</exception>
		public void AddEvent(TraceEvent traceEvent)
		{
			if(traceEvent == null)
			{
				throw new System.ArgumentNullException("traceEvent");
			}

			// Adding a listener during forwarding waits for this lock instead of changing the list
			// while it is being enumerated.
			lock(_listeners)
			{
				foreach(IListener listener in _listeners)
				{
					listener.AddEvent(traceEvent);
				}
			}
		}

		/// <summary>
		/// Forward a message to all listeners.
		/// </summary>
		/// <param name="message"> </param>
		public void AddMessage(string message)
		{
			// Empty messages are dropped here, but FileListener by itself would still write an
			// empty line for them.
			if(message == null || message.Length == 0)
			{
				return;
			}

			lock(_listeners)
			{
				foreach(IListener listener in _listeners)
				{
					listener.AddMessage(message);
				}
			}
		}

		#endregion

		#region IListener Members

		/// <summary>
		/// Gets the name of the ForwardListener.
		/// </summary>
		public string Name
		{
			get
			{
				return "ForwardListener";
			}
		}

		#endregion
	}
}
