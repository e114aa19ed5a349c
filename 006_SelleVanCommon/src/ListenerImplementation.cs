using System;

namespace SelleVan.Common
{
	/// <summary>
	/// Base class for named listeners that format output with a layout.
	/// </summary>
	abstract public class ListenerImplementation : IListener
	{
		private ILayout _layout;
		private string _name;

		#region Constructors

		protected ListenerImplementation(string name, ILayout layout)
		{
			// A listener needs a name, because FileListener builds its file name from it.
			if(name == null)
			{
				throw new System.ArgumentNullException("name");
			}

			if(name.Length == 0)
			{
				throw new System.ArgumentException("Please specified the name of listener", "name");
			}

			// A null layout becomes DefaultLayout, so Layout is never null in derived classes.
			if(layout == null)
			{
				//If no transformer specified, we use the Default Transformer.
				layout = new DefaultLayout();
			}

			_name = name;
			_layout = layout;
		}

		#endregion

		#region IListener Members

		/// <summary>
		/// Close the listener.
		/// </summary>
		abstract public void Close();

		/// <summary>
		/// Write a TraceEvent to its destination. 
		/// </summary>
		/// <param name="traceEvent">An event to be written to its destination.</param>
		abstract public void AddEvent(TraceEvent traceEvent);

		/// <summary>
		/// Write a message to its destination.
		/// </summary>
		/// <param name="message">The message to be written to its destination.</param>
		abstract public void AddMessage(string message);

		/// <summary>
		/// Gets the name of the listener.
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
		}
		#endregion

		#region Helper methods
		/// <summary>
		/// Gets the ILayout implementation to format the trace output.
		/// </summary>
		protected ILayout Layout
		{
			get { return _layout; }
		}
		#endregion
	}
}
