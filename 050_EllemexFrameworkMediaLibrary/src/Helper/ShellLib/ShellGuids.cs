using System;

namespace Ellemex.Framework.MediaLibrary.Helper.ShellLib
{
	/// <summary>
	/// Class that holds GUID's for Component Object Model (COM) interfaces that we need.
	/// </summary>
	internal static class ShellGuids
	{
		#region Interface GUIDs
		/// <summary>
		/// Individual interface GUIDs.
		/// </summary>
        public static Guid IID_IShellFolder = new Guid("{000214E6-0000-0000-C000-000000000046}");
		#endregion
    }
}
