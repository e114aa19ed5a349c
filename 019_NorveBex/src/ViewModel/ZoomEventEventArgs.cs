using System;

namespace NorveBex.ViewModel
{
	/// <summary>
	/// ZoomEventEventArgs Class.
	/// </summary>
	class ZoomEventEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ZoomEventEventArgs"/> class.
		/// </summary>
		public ZoomEventEventArgs(ZoomCommandType commandType)
		{
			// Stores the requested zoom command. The property stays settable, so handlers may
			// replace it.
			this.CommandType = commandType;
		}

		/// <summary>
		/// Gets or sets the CommandType.
		/// </summary>
		/// <value>
		/// The CommandType.
		/// </value>
		public ZoomCommandType CommandType { get; set; }
	}
}
