/*
 * Describes a file or folder for tree filters: its name, URI, attribute flags and whether it is
 * one of a set of special shell locations. A static constructor resolves each special location to
 * its item identifier list once, skipping any that do not exist on the machine. Each instance
 * takes its flags from the file system attributes of its local path and, when that path is a drive
 * root, adds drive flags from the drive information.
 */
namespace Ellemex.Framework.Picker.ViewModels
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using Ellemex.Framework.Picker.DataModel;
	using Ellemex.Framework.Toolkit.TreeProvider;

	internal class FileItemNodeInfo : INodeInfo
	{
		#region Local Helpers

		/// <summary>
		/// Only locations that resolved on this machine are keys; lookups compare keys with Equals
		/// in a linear scan.
		/// </summary>
		private static readonly Dictionary<ItemIdentifierCollection, SpecialPlace> specialPlaces;

		private readonly ItemIdentifierCollection pidl;

		/// <summary>
		/// Returns null if the requested location does not exist on this machine.
		/// </summary>
		private static ItemIdentifierCollection PIDLFromCSIDL(NativeMethods.CSIDL csidl)
		{
			IntPtr pidl;
			if (NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, csidl, out pidl) == 0)
			{
				return new ItemIdentifierCollection(pidl);
			}

			// *could* generate the PIDLs, but that would be dependent on the current Windows version
			return null;
		}

		static FileItemNodeInfo()
		{
			specialPlaces = new Dictionary<ItemIdentifierCollection, SpecialPlace>();

			Dictionary<NativeMethods.CSIDL, SpecialPlace> csidlToSpecialPlace = new Dictionary<NativeMethods.CSIDL, SpecialPlace>();

			csidlToSpecialPlace.Add(NativeMethods.CSIDL.APPDATA, SpecialPlace.AppData);
			csidlToSpecialPlace.Add(NativeMethods.CSIDL.DESKTOP, SpecialPlace.Desktop);
			csidlToSpecialPlace.Add(NativeMethods.CSIDL.DRIVES, SpecialPlace.MyComputer);
			csidlToSpecialPlace.Add(NativeMethods.CSIDL.PERSONAL, SpecialPlace.MyDocuments);
			csidlToSpecialPlace.Add(NativeMethods.CSIDL.MYMUSIC, SpecialPlace.MyMusic);
			csidlToSpecialPlace.Add(NativeMethods.CSIDL.MYPICTURES, SpecialPlace.MyPictures);
			csidlToSpecialPlace.Add(NativeMethods.CSIDL.MYVIDEO, SpecialPlace.MyVideo);
			csidlToSpecialPlace.Add(NativeMethods.CSIDL.NETHOOD, SpecialPlace.NetHood);
			csidlToSpecialPlace.Add(NativeMethods.CSIDL.NETWORK, SpecialPlace.Network);

			foreach (var pair in csidlToSpecialPlace)
			{
				ItemIdentifierCollection pidl = PIDLFromCSIDL(pair.Key);
				if (pidl != null)
				{
					specialPlaces.Add(pidl, pair.Value);
				}
			}
		}
		#endregion

		public FileItemNodeInfo(FileItemDataModel item)
		{
			// With no item, Name and Uri stay null and Attrib keeps its default.
			if (item == null)
			{
				Trace.TraceWarning("FileItemNodeInfo: invalid FileItemDataModel is passed");
				return;
			}

			this.Name = item.DisplayName;
			this.Uri = item.Uri;
			this.Attrib = NodeAttributes.None;

			// Only folder items carry an identifier list; for files SpecialPlace is always None.
			var folder = item as FolderItemDataModel;
			if (folder != null)
			{
				this.pidl = folder.PIDL;
			}

			if (this.Uri == null)
			{
				return;
			}

			string path = this.Uri.LocalPath;
			// The path is lowercased so it can be compared with the lowercased drive root, making
			// "c:\" match "C:\".
			path = path.ToLower();

			try
			{
				FileAttributes fa = System.IO.File.GetAttributes(path);
				if ((fa & FileAttributes.Archive) != 0)
				{
					this.Attrib |= NodeAttributes.Archive;
				}
				if ((fa & FileAttributes.Compressed) != 0)
				{
					this.Attrib |= NodeAttributes.Compressed;
				}
				if ((fa & FileAttributes.Encrypted) != 0)
				{
					this.Attrib |= NodeAttributes.Encrypted;
				}
				if ((fa & FileAttributes.Hidden) != 0)
				{
					this.Attrib |= NodeAttributes.Hidden;
				}
				if ((fa & FileAttributes.ReadOnly) != 0)
				{
					this.Attrib |= NodeAttributes.ReadOnly;
				}
				if ((fa & FileAttributes.System) != 0)
				{
					this.Attrib |= NodeAttributes.System;
				}
				if ((fa & FileAttributes.Directory) != 0)
				{
					this.Attrib |= NodeAttributes.Directory;
				}

				var root = new DriveInfo(path);
				if (root.RootDirectory.FullName.ToLower() == path)
				{
					this.GrabDriveInfoAttribs(root);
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
				// this usually means it's a drive with an non-recognized filesystem
				// ... so go find the right drive
				foreach (DriveInfo drive in DriveInfo.GetDrives())
				{
					if (drive.RootDirectory.FullName.ToLower() == path)
					{
						this.GrabDriveInfoAttribs(drive);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Each bit is toggled off only after checking it is set, so Hidden and System end up
		/// cleared and other flags remain. A network drive also gets Network, and a CD drive is
		/// flagged as RemovableDrive.
		/// </summary>
		private void GrabDriveInfoAttribs(DriveInfo drive)
		{
			// clear some Directory attribs
			if ((this.Attrib & NodeAttributes.Hidden) != 0)
			{
				this.Attrib ^= NodeAttributes.Hidden;
			}
			if ((this.Attrib & NodeAttributes.System) != 0)
			{
				this.Attrib ^= NodeAttributes.System;
			}

			this.Attrib |= NodeAttributes.Drive;
			if (drive.DriveType == DriveType.Network)
			{
				this.Attrib |= NodeAttributes.Network;
			}

			if (drive.DriveType == DriveType.CDRom)
			{
				this.Attrib |= NodeAttributes.RemovableDrive;
			}
		}

		public string Name { get; private set; }

		public Uri Uri { get; private set; }

		public SpecialPlace SpecialPlace
		{
			get { return SpecialPlaceByPIDL(this.pidl); }
		}

		public NodeAttributes Attrib { get; private set; }

		public Icon Icon
		{
			// Always null.
			get { return null; }
		}

		private static SpecialPlace SpecialPlaceByPIDL(ItemIdentifierCollection pidl)
		{
			if (pidl == null)
			{
				return SpecialPlace.None;
			}

			try
			{
				foreach (ItemIdentifierCollection pidlSpecial in specialPlaces.Keys)
				{
					if (pidlSpecial != null && pidlSpecial.Equals(pidl))
					{
						return specialPlaces[pidlSpecial];
					}
				}
				// Any identifier list not among the special places falls through to this catch and
				// yields None.
				throw new KeyNotFoundException(); // not found so throw Exception to return default
			}
			catch (KeyNotFoundException)
			{
				return SpecialPlace.None;
			}
		}
	}
}
