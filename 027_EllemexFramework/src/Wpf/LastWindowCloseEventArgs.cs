using System;
using System.Windows;
using System.Windows.Threading;

namespace Ellemex.Framework.Wpf
{
	/// <summary>
	/// Event arguments for the <c>ApplicationService.LastWindowClose</c> event.
	/// </summary>
	public class LastWindowCloseEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets the window that was closed as the last window.
		/// </summary>
		/// <value>The window that was closed as the last window.</value>
		public Window LastWindow { get; set; }
	}
}
