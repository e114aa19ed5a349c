/*
 * Reads and writes the target path of a shell shortcut file. Each call creates a shell link COM
 * object, reaches IShellLinkW and IPersistFile through casts, loads or saves the file, and
 * releases the object before returning.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace Ellemex.Framework.Picker.DataModel
{
	internal static class LinkFileHelper
	{
		public static string GetLinkedPath(string lnkFileName)
		{
			// Returns null when the object lacks either interface, and otherwise whatever GetPath
			// wrote into the 2048-character buffer.
			if (lnkFileName == null)
			{
				Trace.Fail("lnkFileName is null");
				return null;
			}
			string linkedPath = null;
			CShellLink link = new CShellLink();
			IShellLinkW ishellLinkW = link as IShellLinkW;
			if (ishellLinkW != null)
			{
				IPersistFile ipersistFile = ishellLinkW as IPersistFile;
				if (ipersistFile != null)
				{
					ipersistFile.Load(lnkFileName, 0);
					StringBuilder stringBuilder = new StringBuilder { Length = 2048 };
					NativeMethods._WIN32_FIND_DATAW win32_FIND_DATAW = default(NativeMethods._WIN32_FIND_DATAW);
					ishellLinkW.GetPath(stringBuilder, stringBuilder.Length, ref win32_FIND_DATAW, 2U);
					linkedPath = stringBuilder.ToString();
				}
			}
			Marshal.ReleaseComObject(link);
			return linkedPath;
		}

		/// <summary>
		/// Returns true only when Save was reached. If the link lacks IPersistFile, the path is set
		/// but nothing is written to disk.
		/// </summary>
		public static bool SaveLinkedPath(string linkFileName, string linkedPath)
		{
			bool result = false;
			CShellLink link = new CShellLink();
			IShellLinkW ishellLinkW = link as IShellLinkW;
			if (ishellLinkW != null)
			{
				ishellLinkW.SetPath(linkedPath);
				IPersistFile ipersistFile = ishellLinkW as IPersistFile;
				if (ipersistFile != null)
				{
					ipersistFile.Save(linkFileName, true);
					result = true;
				}
			}
			Marshal.ReleaseComObject(link);
			return result;
		}
	}
}
