/*
 * Exposed to COM as a shell folder filter, it shows every folder and shows a file only when its
 * parsing name ends with "." plus one entry of ValidExtension, compared case-insensitively;
 * ShouldShow returns 0 to show and 1 to hide.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace Ellemex.Framework.Toolkit.ShellLib
{
#pragma warning disable 1591
    [ComVisible(true), Guid("3766C955-DA6F-4fbc-AD36-311E342EF180")]
    class FilterByExtension : IFolderFilter
    {
		#region IFolderFilter Members

		public int ShouldShow(object psf, IntPtr pidlFolder, IntPtr pidlItem)
		{
            string sDisplay;
			IShellFolder isf = (IShellFolder)psf;
			STRRET nameOfPidl;
			
			// For example, "notes.TXT" passes when ValidExtension holds "txt".
			isf.GetDisplayNameOf(pidlItem, (uint)ShellApi.GetDisplayName.FORPARSING, out nameOfPidl);
			ShellApi.StrRetToBSTR(ref nameOfPidl, IntPtr.Zero, out sDisplay);

			IntPtr[] rfPidl = new IntPtr[] { pidlItem };
			// Seeded with the FOLDER bit so GetAttributesOf reports whether the one item is a
			// folder.
			uint flags = (uint)ShellApi.SFGAO.FOLDER;
			isf.GetAttributesOf(1, rfPidl, ref flags);

			// Folder case
            if ((flags & (uint)ShellApi.SFGAO.FOLDER) == (uint)ShellApi.SFGAO.FOLDER)
				return 0; // show it

			// File case
            return ValidExtension.Any(t => sDisplay.ToUpper().EndsWith("." + t.ToUpper())) ? 0 : 1;
		}

		public int GetEnumFlags(object psf, IntPtr pidlFolder, IntPtr phwnd, out uint pgrfFlags)
		{			
			// Files must be enumerated too, or ShouldShow would never see them.
			pgrfFlags = (uint)(ShellApi.SHCONTF.FOLDERS | ShellApi.SHCONTF.NONFOLDERS);
			return HRESULT.S_OK;
		}
		#endregion

		/// <summary>
		/// Empty by default, so until set every file is hidden.
		/// </summary>
		public string[] ValidExtension = new string[0];
	}
#pragma warning restore 1591
}
