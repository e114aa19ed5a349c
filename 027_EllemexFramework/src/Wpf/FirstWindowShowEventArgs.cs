using System;
using System.Windows;

namespace Ellemex.Framework.Wpf
{
	/// <summary>
	/// Event arguments for the <c>ApplicationService.FirstWindowShow</c> event.
	/// </summary>
	public class FirstWindowShowEventArgs : EventArgs
	{
		/// <summary>
		/// Gets or sets the window that is shown for the first time.
		/// </summary>
		/// <value>The window that is shown for the first time.</value>
		public Window FirstWindow { get; set; }
	}
}
