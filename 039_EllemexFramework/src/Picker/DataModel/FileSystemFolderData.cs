/*
 * Builds the picker's tree node for one shell folder, identified by an owned item ID list (PIDL),
 * and fills it with child file and folder nodes. Populate binds the PIDL to an IShellFolder
 * through CreateShellFolder, starts a background FileSystemWatcher, and hands the enumeration to
 * ScanFolder, which classifies each child and passes it to a FileCache built on the callback.
 * Watcher events are turned back into child nodes by GetChild and raised as DataChanged. A
 * stopper's StopEvent, or Dispose, sets the shared stop flag and tears down the watcher;
 * syncObject keeps the PIDL from being freed while a scan is running.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using Ellemex.Framework.Picker.DataLibrary;
using Ellemex.Framework.Toolkit;
using Ellemex.Framework.Toolkit.ShellLib;

namespace Ellemex.Framework.Picker.DataModel
{
	[SecurityPermission(SecurityAction.LinkDemand), SecurityPermission(SecurityAction.InheritanceDemand)]
	internal class FileSystemFolderData : FileSystemFileData, INotifyFileDataChanged
	{
		/// <summary>
		/// CreateShellFolder compares a folder's desktop-absolute parsing name with this string,
		/// and a match makes ScanFolder retry enumerations that come back short.
		/// </summary>
		public const string NetworkParseName = "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}";

		public ItemIdentifierCollection PIDL
		{
			get
			{
				return this.pidl;
			}
		}

		internal FileSystemFolderData(string displayName, IPickerStopper stopper) : base(displayName)
		{
			this.Stopper = stopper;
		}

		internal FileSystemFolderData(string displayName, ItemIdentifierCollection pidl, IPickerStopper stopper) : base(displayName, FileSystemFolderData.RetrieveUri(pidl, true))
		{
			this.Stopper = stopper;
			this.pidl = pidl;
			if (base.Uri == null)
			{
				return;
			}
			string text = Uri.UnescapeDataString(base.Uri.Segments.Last<string>().TrimEnd(Path.AltDirectorySeparatorChar.ToString(CultureInfo.InvariantCulture).ToCharArray()));
			// DriveInfo takes the root of the local path. Any failure here, such as a virtual or
			// unreachable location, only leaves NetWorkPath unset.
			try
			{
				DriveInfo driveInfo = new DriveInfo(base.Uri.LocalPath);
				if (driveInfo.DriveType == DriveType.Network)
				{
					this.NetWorkPath = this.GetNetworkPath(base.Uri.LocalPath);
				}
			}
			catch (Exception)
			{
			}
			if (text != displayName)
			{
				base.Key = text;
			}
		}

		private void ForceStop()
		{
			this.ShallScanningStop = true;
			this.StopWatching();
		}

		/// <summary>
		/// ForceStop runs first, so a scan in progress leaves its loop. Because Populate holds
		/// syncObject for the whole scan, freeing the PIDL waits until that scan has ended.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			Logger.Debug(1.0);
			this.ForceStop();
			lock (this.syncObject)
			{
				if (this.pidl != null)
				{
					this.pidl.Free();
				}
			}
			this.Stopper = null;
			base.Dispose(disposing);
			Logger.Debug(2.0);
		}

		private bool ShallScanningStop
		{
			get
			{
				bool result;
				lock (this.lockStopScanning)
				{
					result = this.bShallScanningStop;
				}
				return result;
			}
			set
			{
				lock (this.lockStopScanning)
				{
					this.bShallScanningStop = value;
				}
			}
		}

		public override bool IsFolder
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Maps a drive-letter path to its remote name and leaves any other path unchanged. With Z:
		/// mapped to \\host\share, "Z:\Projects\" becomes "\\host\share\Projects\". "Z:\" is only 3
		/// characters long, so it yields the bare remote name with no trailing separator.
		/// </summary>
		public string GetNetworkPath(string path)
		{
			StringBuilder stringBuilder = new StringBuilder(512);
			int capacity = stringBuilder.Capacity;
			try
			{
				if (path.Length >= 2 && path[1] == ':')
				{
					char c = path[0];
					if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
					{
						int num = NativeMethods.WNetGetConnection(path.Substring(0, 2), stringBuilder, ref capacity);
						if (num == 0)
						{
							if (path.Length > 3)
							{
								return stringBuilder.ToString().TrimEnd(new char[0]) + path.Substring(2);
							}
							return stringBuilder.ToString().TrimEnd(new char[0]);
						}
					}
				}
			}
			catch (Exception)
			{
			}
			return path;
		}

		private void ScanFolder(PopulateCallback callback, IntPtr itemsEnumPtr, IShellFolder shellFolder, bool isNetWork)
		{
			using (FileCache fileCache = new FileCache(callback))
			{
				// The typed wrapper keeps its own reference, so the raw enumerator pointer from
				// EnumObjects is released at once.
				IEnumIDList enumIDList = (IEnumIDList)Marshal.GetTypedObjectForIUnknown(itemsEnumPtr, typeof(IEnumIDList));
				Marshal.Release(itemsEnumPtr);
				// One STRRET buffer is reused for every child's display-name query and freed in
				// the outer finally.
				IntPtr intPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(NativeMethods.STRRET)));
				try
				{
					if (enumIDList != null)
					{
						while (true)
						{
							IntPtr intPtr2;
							int num;
							int num2 = enumIDList.Next(1, out intPtr2, out num);
							// On network folders a short fetch is retried up to twice, one second
							// apart. The retry loop ends early once an item comes back, and the
							// scan ends if the fetch still did not return exactly one item.
							if (num2 != 0 || num != 1)
							{
								if (!isNetWork)
								{
									break;
								}
								for (int i = 0; i < 2; i++)
								{
									Thread.Sleep(1000);
									num2 = enumIDList.Next(1, out intPtr2, out num);
									if (num != 0)
									{
										break;
									}
								}
								if (num2 != 0 || num != 1)
								{
									break;
								}
							}
							if (this.ShallScanningStop)
							{
								break;
							}
							try
							{
								// Clears the buffer's leading field before each reuse.
								Marshal.WriteInt32(intPtr, 0, 0);
								// GetAttributesOf narrows this mask down to the attributes the
								// child actually has.
								NativeMethods.SFGAO sfgao = NativeMethods.SFGAO.CANMONIKER | NativeMethods.SFGAO.FILESYSANCESTOR | NativeMethods.SFGAO.FILESYSTEM | NativeMethods.SFGAO.FOLDER;
								if (shellFolder.GetAttributesOf(1U, new IntPtr[]
								{
									intPtr2
								}, ref sfgao) == 0)
								{
									bool flag = (sfgao & NativeMethods.SFGAO.CANMONIKER) > 0;
									bool flag2 = (sfgao & NativeMethods.SFGAO.FILESYSTEM) > 0;
									bool flag3 = (sfgao & NativeMethods.SFGAO.FOLDER) > 0;
									ItemIdentifierCollection itemIdentifierCollection = new ItemIdentifierCollection(ItemIdentifierCollection.ILCombine(this.pidl.Ptr, intPtr2));
									NativeMethods.SHFILEINFO shfileinfo = default(NativeMethods.SHFILEINFO);
									IntPtr intPtr3 = NativeMethods.SHGetFileInfo(itemIdentifierCollection.Ptr, NativeMethods.FILE_ATTRIBUTE.NORMAL, ref shfileinfo, Marshal.SizeOf<NativeMethods.SHFILEINFO>(shfileinfo), NativeMethods.SHGFI.DISPLAYNAME | NativeMethods.SHGFI.PIDL | NativeMethods.SHGFI.SMALLICON | NativeMethods.SHGFI.SYSICONINDEX);
									FileSystemFileData fileSystemFileData = null;
									// Non-folders and folders with CANMONIKER become plain file
									// nodes, named by their parsing name when they are file-system
									// items and by their normal in-folder name otherwise. Other
									// folders become folder nodes only when they have
									// FILESYSANCESTOR; any other child is skipped.
									if (!flag3 || flag)
									{
										string text = null;
										if (shellFolder.GetDisplayNameOf(intPtr2, NativeMethods.SHGNO.INFOLDER | (flag2 ? NativeMethods.SHGNO.FORPARSING : NativeMethods.SHGNO.NORMAL), intPtr) == 0)
										{
											StringBuilder stringBuilder = new StringBuilder(260);
											if (NativeMethods.StrRetToBuf(intPtr, intPtr2, stringBuilder, 260) == 0)
											{
												text = stringBuilder.ToString();
											}
										}
										// If the name query or StrRetToBuf fails, the display name
										// from SHGetFileInfo is used instead.
										fileSystemFileData = new FileSystemFileData(text ?? shfileinfo.szDisplayName, FileSystemFolderData.RetrieveUri(itemIdentifierCollection, false));
									}
									else if ((sfgao & NativeMethods.SFGAO.FILESYSANCESTOR) == NativeMethods.SFGAO.FILESYSANCESTOR)
									{
										// The folder node takes ownership of the combined PIDL, so
										// it is not freed below.
										fileSystemFileData = new FileSystemFolderData(shfileinfo.szDisplayName, itemIdentifierCollection, this.stopper);
									}
									if (fileSystemFileData != null)
									{
										fileSystemFileData.SmallIcon = IconCache.GetIcon(intPtr3, shfileinfo.iIcon);
										// The handle returned by SHGetFileInfo is passed to
										// IconCache together with the icon index. The open-state
										// icon needs its own query with OPENICON.
										intPtr3 = NativeMethods.SHGetFileInfo(itemIdentifierCollection.Ptr, NativeMethods.FILE_ATTRIBUTE.NORMAL, ref shfileinfo, Marshal.SizeOf<NativeMethods.SHFILEINFO>(shfileinfo), NativeMethods.SHGFI.OPENICON | NativeMethods.SHGFI.PIDL | NativeMethods.SHGFI.SMALLICON | NativeMethods.SHGFI.SYSICONINDEX);
										fileSystemFileData.SmallIconOpen = IconCache.GetIcon(intPtr3, shfileinfo.iIcon);
										fileCache.Add(fileSystemFileData);
									}
									if (!(fileSystemFileData is FileSystemFolderData))
									{
										itemIdentifierCollection.Free();
									}
								}
							}
							finally
							{
								// The child ID is freed every iteration; the combined PIDL is a
								// separate allocation kept only by a new folder item.
								Marshal.FreeCoTaskMem(intPtr2);
							}
						}
					}
				}
				finally
				{
					Marshal.FreeCoTaskMem(intPtr);
					if (enumIDList != null)
					{
						Marshal.ReleaseComObject(enumIDList);
					}
				}
			}
		}

		public override string ToString()
		{
			return base.DisplayName + " <" + base.GetType().Name + ">";
		}

		/// <summary>
		/// The watcher is started before the scan, so changes made while enumerating still raise
		/// DataChanged. Hidden items are included in the enumeration.
		/// </summary>
		public override void Populate(PopulateCallback callback)
		{
			lock (this.syncObject)
			{
				bool flag;
				IShellFolder shellFolder = this.CreateShellFolder(out flag);
				if (shellFolder == null)
				{
					Trace.Fail("Error creating shell folder", TraceHelper.CurrentCallFrame);
				}
				else
				{
					IntPtr zero;
					int num = shellFolder.EnumObjects(IntPtr.Zero, NativeMethods.SHCONTF.FOLDERS | NativeMethods.SHCONTF.NONFOLDERS | NativeMethods.SHCONTF.INCLUDEHIDDEN, out zero);
					if (num == 0 && zero != IntPtr.Zero)
					{
						this.StartWatchingAsync();
						this.ScanFolder(callback, zero, shellFolder, flag);
					}
					Marshal.ReleaseComObject(shellFolder);
				}
			}
		}

		/// <summary>
		/// Returns null when the PIDL has no file-system path. For folders, "C:\Docs" is extended
		/// to "C:\Docs\" before it becomes a URI, which is what gives the constructor its
		/// trailing-'/' segment.
		/// </summary>
		private static Uri RetrieveUri(ItemIdentifierCollection pidl, bool isFolder)
		{
			StringBuilder stringBuilder = new StringBuilder(260);
			if (NativeMethods.SHGetPathFromIDList(pidl.Ptr, stringBuilder))
			{
				try
				{
					string text = stringBuilder.ToString();
					if (isFolder && !text.EndsWith(Path.DirectorySeparatorChar.ToString(CultureInfo.InvariantCulture), StringComparison.Ordinal))
					{
						stringBuilder.Append(Path.DirectorySeparatorChar);
						text = stringBuilder.ToString();
					}
					return new Uri(text);
				}
				catch (UriFormatException fault)
				{
					fault.Assert();
				}
			}
			return null;
		}

		/// <summary>
		/// Parses a name relative to this folder. It returns a child-relative PIDL, or IntPtr.Zero,
		/// and the caller must free it with FreeCoTaskMem, as GetChild does.
		/// </summary>
		internal IntPtr ObtainChildPidl(string name, out bool isFolder)
		{
			bool flag;
			IShellFolder shellFolder = this.CreateShellFolder(out flag);
			isFolder = false;
			if (shellFolder == null)
			{
				return IntPtr.Zero;
			}
			uint num = 0U;
			IntPtr result;
			NativeMethods.SFGAO sfgao = NativeMethods.SFGAO.CANMONIKER | NativeMethods.SFGAO.FILESYSANCESTOR | NativeMethods.SFGAO.FILESYSTEM | NativeMethods.SFGAO.FOLDER;
			if (shellFolder.ParseDisplayName(IntPtr.Zero, IntPtr.Zero, name, ref num, out result, ref sfgao) == 0)
			{
				isFolder = ((sfgao & NativeMethods.SFGAO.FOLDER) > 0);
				return result;
			}
			Marshal.ReleaseComObject(shellFolder);
			return IntPtr.Zero;
		}

		internal IShellFolder GetDesktopFolder()
		{
			IntPtr intPtr;
			int num = NativeMethods.SHGetDesktopFolder(out intPtr);
			if (num != 0)
			{
				Trace.Fail(string.Format(CultureInfo.InvariantCulture, "SHGetDesktopFolder failed! hr = {0:X}", new object[]
				{
					num
				}));
			}
			IShellFolder shellFolder = (IShellFolder)Marshal.GetTypedObjectForIUnknown(intPtr, typeof(IShellFolder));
			Marshal.AddRef(intPtr);
			return shellFolder;
		}

		internal IShellFolder CreateShellFolder(out bool isNetWork)
		{
			isNetWork = false;
			IShellFolder desktopFolder = this.GetDesktopFolder();
			IShellFolder result;
			// An empty PIDL denotes the desktop itself, so the desktop folder is returned without
			// binding.
			if (ItemIdentifierCollection.IsEmpty(this.pidl.Ptr))
			{
				result = desktopFolder;
			}
			else
			{
				IntPtr intPtr;
				int num = desktopFolder.BindToObject(this.pidl.Ptr, IntPtr.Zero, ref NativeMethods.IID_IShellFolder, out intPtr);
				if (num != 0)
				{
					Trace.Fail(string.Format(CultureInfo.InvariantCulture, "BindToObject failed! hr = {0:X}", new object[]
					{
						num
					}));
					result = null;
				}
				else
				{
					ShellApi.IShellItem shellItem;
					// The parsing-name check only sets isNetWork. Binding has already succeeded
					// either way.
					if (ShellApi.SHCreateShellItem(IntPtr.Zero, null, this.pidl.Ptr, out shellItem) == 0)
					{
						IntPtr intPtr2 = IntPtr.Zero;
						shellItem.GetDisplayName(ShellApi.SIGDN.SIGDN_DESKTOPABSOLUTEPARSING, out intPtr2);
						string text = Marshal.PtrToStringAuto(intPtr2);
						if (text == "::{F02C1A0D-BE21-4350-88B0-7367FC96EF3C}")
						{
							isNetWork = true;
						}
					}
					result = (IShellFolder)Marshal.GetTypedObjectForIUnknown(intPtr, typeof(IShellFolder));
					// The wrapper holds its own reference, so the one from BindToObject is dropped.
					Marshal.Release(intPtr);
				}
			}
			return result;
		}

		/// <summary>
		/// Only file URIs are watched, and the watcher is created off the calling thread at
		/// below-normal priority.
		/// </summary>
		private void StartWatchingAsync()
		{
			if (this.fileSystemWatcher == null && base.Uri != null && base.Uri.IsFile)
			{
				Thread thread = new Thread(new ThreadStart(this.StartWatching))
				{
					Priority = ThreadPriority.BelowNormal
				};
				thread.Start();
			}
		}

		private void StartWatching()
		{
			lock (this.lockFileSystemWatcher)
			{
				try
				{
					// Checked again under the lock, since two threads can both pass the unlocked
					// check in StartWatchingAsync.
					if (this.fileSystemWatcher == null && base.Uri != null)
					{
						this.fileSystemWatcher = new FileSystemWatcher(base.Uri.LocalPath);
						this.fileSystemWatcher.Created += this.fileSystemWatcher_Created;
						this.fileSystemWatcher.Deleted += this.fileSystemWatcher_Deleted;
						this.fileSystemWatcher.Renamed += this.fileSystemWatcher_Renamed;
						this.fileSystemWatcher.Error += this.fileSystemWatcher_Error;
						// Only name changes directly in this folder are reported. Attribute or
						// content edits and changes in subfolders raise nothing.
						this.fileSystemWatcher.NotifyFilter = (NotifyFilters.FileName | NotifyFilters.DirectoryName);
						this.fileSystemWatcher.IncludeSubdirectories = false;
						this.fileSystemWatcher.EnableRaisingEvents = true;
					}
				}
				catch (Exception ex)
				{
					this.StopWatching();
					// ArgumentException and FileNotFoundException, for example from a directory
					// that no longer exists, are dropped silently; other failures are traced.
					if (!(ex is ArgumentException) && !(ex is FileNotFoundException))
					{
						Trace.TraceInformation(ex.ToString());
					}
				}
			}
		}

		private void StopWatching()
		{
			if (this.fileSystemWatcher != null)
			{
				lock (this.lockFileSystemWatcher)
				{
					if (this.fileSystemWatcher != null)
					{
						this.fileSystemWatcher.Dispose();
						this.fileSystemWatcher = null;
					}
				}
			}
		}

		/// <summary>
		/// Returns null when the name can no longer be parsed, for example if the item is already
		/// gone, so Added and Renamed events can carry a null item.
		/// </summary>
		private IFile GetChild(string name)
		{
			bool flag;
			IntPtr intPtr = this.ObtainChildPidl(name, out flag);
			if (intPtr != IntPtr.Zero)
			{
				ItemIdentifierCollection itemIdentifierCollection = new ItemIdentifierCollection(ItemIdentifierCollection.ILCombine(this.pidl.Ptr, intPtr));
				Marshal.FreeCoTaskMem(intPtr);
				if (flag)
				{
					return new FileSystemFolderData(name, itemIdentifierCollection, this.stopper);
				}
				Uri uri = FileSystemFolderData.RetrieveUri(itemIdentifierCollection, false);
				itemIdentifierCollection.Free();
				return new FileSystemFileData(name, uri);
			}
			return null;
		}

		private void fileSystemWatcher_Created(object sender, FileSystemEventArgs e)
		{
			this.DoRaiseDataChanged(new FileDataChangedEventArgs(FileDataChangedReason.Added, null, this.GetChild(e.Name)));
		}

		private void fileSystemWatcher_Deleted(object sender, FileSystemEventArgs e)
		{
			// A deleted item can no longer be resolved, so only its name is sent.
			this.DoRaiseDataChanged(new FileDataChangedEventArgs(FileDataChangedReason.Deleted, e.Name, null));
		}

		private void fileSystemWatcher_Renamed(object sender, RenamedEventArgs e)
		{
			this.DoRaiseDataChanged(new FileDataChangedEventArgs(FileDataChangedReason.Renamed, e.OldName, this.GetChild(e.Name)));
		}

		private void fileSystemWatcher_Error(object sender, ErrorEventArgs e)
		{
			Trace.Fail("FileSystemWatcher error", e.GetException().Message + "@" + TraceHelper.CurrentCallFrame);
		}

		public event EventHandler<FileDataChangedEventArgs> DataChanged;

		private void DoRaiseDataChanged(FileDataChangedEventArgs e)
		{
			if (this.DataChanged != null)
			{
				this.DataChanged(this, e);
			}
		}

		/// <summary>
		/// Detaches ForceStop from the previous stopper before attaching it to the new one. Dispose
		/// sets this to null so the node stops listening.
		/// </summary>
		private IPickerStopper Stopper
		{
			set
			{
				if (this.stopper != null)
				{
					this.stopper.StopEvent -= this.ForceStop;
				}
				this.stopper = value;
				if (value != null)
				{
					value.StopEvent += this.ForceStop;
				}
			}
		}

		private readonly object lockStopScanning = new object();

		private readonly object syncObject = new object();

		/// <summary>
		/// Read and written only through ShallScanningStop under lockStopScanning. ForceStop is the
		/// only place that sets it, and it sets it to true.
		/// </summary>
		private bool bShallScanningStop;

		/// <summary>
		/// The first constructor keeps this default instance, which CreateShellFolder treats as the
		/// desktop when it is empty.
		/// </summary>
		private readonly ItemIdentifierCollection pidl = new ItemIdentifierCollection();

		private FileSystemWatcher fileSystemWatcher;

		private readonly object lockFileSystemWatcher = new object();

		private IPickerStopper stopper;
	}
}
