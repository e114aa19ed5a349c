/*
 * Adapts a FileItemDataModel to the INodeInfo that a tree filter reads: name, URI, file-system
 * attributes and, for folders, which shell special place the folder is. A static table is built
 * once and maps the shell ID lists of known special folders to SpecialPlace values. A folder's ID
 * list is compared against each key in that table. Attributes are read from the file system when
 * the object is constructed. Drive roots are marked as drives, and network drives are also marked
 * as shared.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Ellemex.Duplicate;
using Ellemex.Framework.Picker.DataModel;
using Ellemex.Framework.Toolkit.TreeProvider;
using NativeMethods = Ellemex.Duplicate.NativeMethods;

namespace Ellemex.Framework.Picker.ViewModels
{
	internal class FileItemNodeInfo : INodeInfo
	{
		private static readonly Dictionary<ItemIdentifierCollection, SpecialPlace> specialPlaces =
			new Dictionary<ItemIdentifierCollection, SpecialPlace>();

		private readonly ItemIdentifierCollection pidl;

		/// <summary>
		/// Returns null when the requested location can't be obtained, and the static constructor
		/// skips those entries.
		/// </summary>
		private static ItemIdentifierCollection PIDLFromCSIDL(NativeMethods.CSIDL csidl)
		{
			IntPtr pidl;
			int res = NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, csidl, out pidl);
			// A zero HRESULT means success; any other result leaves this location out of the
			// table.
			if (res == 0)
			{
				return new ItemIdentifierCollection(pidl);
			}
			return null;
		}

		/// <summary>
		/// Runs once per process. Each CSIDL that resolves is added, keyed by its ID list, and
		/// locations that don't resolve on this machine get no entry.
		/// </summary>
		static FileItemNodeInfo()
		{
			Dictionary<NativeMethods.CSIDL, SpecialPlace> dict = new Dictionary<NativeMethods.CSIDL, SpecialPlace>();
			dict.Add(NativeMethods.CSIDL.APPDATA, SpecialPlace.AppData);
			dict.Add(NativeMethods.CSIDL.DESKTOP, SpecialPlace.Desktop);
			dict.Add(NativeMethods.CSIDL.DRIVES, SpecialPlace.MyComputer);
			dict.Add(NativeMethods.CSIDL.PERSONAL, SpecialPlace.MyDocuments);
			dict.Add(NativeMethods.CSIDL.MYMUSIC, SpecialPlace.MyMusic);
			dict.Add(NativeMethods.CSIDL.MYPICTURES, SpecialPlace.MyPictures);
			dict.Add(NativeMethods.CSIDL.MYVIDEO, SpecialPlace.MyVideos);
			dict.Add(NativeMethods.CSIDL.NETHOOD, SpecialPlace.NetHood);
			dict.Add(NativeMethods.CSIDL.NETWORK, SpecialPlace.NetworkPlaces);
			
			foreach (KeyValuePair<NativeMethods.CSIDL, SpecialPlace> pair in dict)
			{
				ItemIdentifierCollection pidl = PIDLFromCSIDL(pair.Key);
				if (pidl != null)
				{
					specialPlaces.Add(pidl, pair.Value);
				}
			}
		}

		public FileItemNodeInfo(FileItemDataModel item)
		{
			// A null item leaves Name, Uri and pidl unset and Attrib at its default; only a
			// warning is traced.
			if (item == null)
			{
				Trace.TraceWarning("FileItemNodeInfo: invalid FileItemDataModel is passed");
				return;
			}

			Name = item.DisplayName;
			Uri = item.Uri;
			Attrib = NodeAttributes.None;

			// Only folder models carry an ID list, so files keep a null pidl and their
			// SpecialPlace is None.
			FolderItemDataModel f = item as FolderItemDataModel;
			if (f != null)
			{
				pidl = f.PIDL;
			}

			if (Uri == null) return;
			string path = Uri.LocalPath.ToLower();

			// populate attributes
			try
			{
				FileAttributes attr = File.GetAttributes(path);
				if ((attr & FileAttributes.Archive) != 0) Attrib |= NodeAttributes.Archive;
				if ((attr & FileAttributes.Compressed) != 0) Attrib |= NodeAttributes.Compressed;
				if ((attr & FileAttributes.Encrypted) != 0) Attrib |= NodeAttributes.Encrypted;
				if ((attr & FileAttributes.Hidden) != 0) Attrib |= NodeAttributes.Hidden;
				if ((attr & FileAttributes.ReadOnly) != 0) Attrib |= NodeAttributes.ReadOnly;
				if ((attr & FileAttributes.System) != 0) Attrib |= NodeAttributes.System;
				if ((attr & FileAttributes.Directory) != 0) Attrib |= NodeAttributes.Folder;

				// build drive additional attributes out of DriveInfo
				DriveInfo drive = new DriveInfo(path);
				// Only a path equal to its drive's root, such as "c:\", is treated as a drive;
				// deeper paths keep only their file attributes.
				if (drive.RootDirectory.FullName.ToLower() == path)
				{
					GrabDriveInfoAttribs(drive);
				}
			}
			catch (ArgumentException e)
			{
				Trace.TraceWarning(e.ToString());
			}
			catch (PathTooLongException e)
			{
				Trace.TraceWarning(e.ToString());
			}
			catch (NotSupportedException e)
			{
				Trace.TraceWarning(e.ToString());
			}
			catch (FileNotFoundException e)
			{
				Trace.TraceWarning(e.ToString());
			}
			catch (DirectoryNotFoundException e)
			{
				Trace.TraceWarning(e.ToString());
			}
			catch (UnauthorizedAccessException e)
			{
				Trace.TraceWarning(e.ToString());
			}
			catch (IOException)
			{
				foreach (DriveInfo drive in DriveInfo.GetDrives())
				{
					if (drive.RootDirectory.FullName.ToLower() == path)
					{
						GrabDriveInfoAttribs(drive);
						break;
					}
				}
			}
		}

		private void GrabDriveInfoAttribs(DriveInfo drive)
		{
			// The XOR runs only when the bit is set, so these two lines always clear Hidden and
			// System, never set them.
			if ((Attrib & NodeAttributes.Hidden) != 0) Attrib ^= NodeAttributes.Hidden;
			if ((Attrib & NodeAttributes.System) != 0) Attrib ^= NodeAttributes.System;
			Attrib |= NodeAttributes.Drive;
			// Network drives are additionally flagged Shared.
			if (drive.DriveType == DriveType.Network) Attrib |= NodeAttributes.Shared;
		}

		public string Name { get; private set; }
		public Uri Uri { get; private set; }

		public SpecialPlace SpecialPlace
		{
			get { return SpecialPlaceByPIDL(pidl);  }
		}

		public NodeAttributes Attrib { get; private set; }

		public Icon Icon
		{
			get { return null; }
		}

		/// <summary>
		/// Matching relies on ItemIdentifierCollection.Equals through a linear scan of the keys. A
		/// null pidl, or one with no match, yields None.
		/// </summary>
		private static SpecialPlace SpecialPlaceByPIDL(ItemIdentifierCollection pidl)
		{
			if (pidl == null) return SpecialPlace.None;
			try
			{
				foreach (ItemIdentifierCollection i in specialPlaces.Keys)
				{
					if (i != null && i.Equals(pidl))
					{
						return specialPlaces[i];
					}
				}

				// The exception is caught just below, which turns a failed search into
				// SpecialPlace.None.
				throw new KeyNotFoundException();
			}
			catch (KeyNotFoundException)
			{
				return SpecialPlace.None;
			}
		}
	}
}
