using System.Linq;
using Alphaleonis.Win32.Network.Management;
using Alphaleonis.Win32.Filesystem;
using Utilities.Common;
using BIUCore.IO;

namespace BackItUp.Infrastructure.Extensions
{
	/// <summary>
	/// Values follow the Win32 ShowWindow command constants. Normal shares 1 with ShowNormal, and
	/// Maximize shares 3 with ShowMaximized, so converting those numbers back to a name can give
	/// either member. Members must keep these numbers for the native call to behave as documented.
	/// </summary>
	public enum ShowWindowCommand
	{
		/// <summary>
		/// Hides the window and activates another window.
		/// </summary>
		Hide = 0,
		/// <summary>
		/// Activates and displays a window. If the window is minimized or 
		/// maximized, the system restores it to its original size and position.
		/// An application should specify this flag when displaying the window 
		/// for the first time.
		/// </summary>
		ShowNormal = 1,
		/// <summary>
		/// Same as ShowNormal.
		/// </summary>
		Normal = 1,
		/// <summary>
		/// Activates the window and displays it as a minimized window.
		/// </summary>
		ShowMinimized = 2,
		/// <summary>
		/// Maximizes the specified window.
		/// </summary>
		Maximize = 3,
		/// <summary>
		/// Activates the window and displays it as a maximized window.
		/// </summary>       
		ShowMaximized = 3,
		/// <summary>
		/// Displays a window in its most recent size and position. This value 
		/// is similar to the SW_SHOWNA
		/// </summary>
		ShowNoActivate = 4,
		/// <summary>
		/// Activates the window and displays it in its current size and position. 
		/// </summary>
		Show = 5,
		/// <summary>
		/// Minimizes the specified window and activates the next top-level 
		/// window in the Z order.
		/// </summary>
		Minimize = 6,
		/// <summary>
		/// Displays the window as a minimized window. This value is similar to
		/// the SW_SHOWMINIMIZED
		/// </summary>
		ShowMinNoActive = 7,
		/// <summary>
		/// Displays the window in its current size and position. This value is 
		/// similar to the SW_SHOW
		/// </summary>
		ShowNa = 8,
		/// <summary>
		/// Activates and displays the window. If the window is minimized or 
		/// maximized, the system restores it to its original size and position. 
		/// An application should specify this flag when restoring a minimized window.
		/// </summary>
		Restore = 9,
		/// <summary>
		/// Sets the show state based on the SW_* value specified in the 
		/// STARTUPINFO structure passed to the CreateProcess function by the 
		/// program that started the application.
		/// </summary>
		ShowDefault = 10,
		/// <summary>
		///  <b>Windows 2000/XP:</b> Minimizes a window, even if the thread 
		/// that owns the window is hung. This flag should only be used when 
		/// minimizing windows from a different thread.
		/// </summary>
		ForceMinimize = 11
	}
}
