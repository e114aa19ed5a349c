/*
 * Keeps one folder's tree node in step with disk changes. A FileSystemWatcher on the folder's path
 * reports Created, Deleted and Renamed events for direct children, by name only. Each handler
 * locks the folder node, patches its ChildNodes, AllFiles or CheckedFiles, and refreshes the file
 * view when the folder is selected. Collection edits run synchronously on the FileTree dispatcher.
 * StopWatch detaches and disposes the watcher in the background.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ellemex.Duplicate;
using Ellemex.DuplicateManager;
using ZennoRo.Data;
using ZennoRo.Model;

namespace ZennoRo
{
	public class WatchHelper
	{
		/// <summary>
		/// Chains to the path constructor first, so the watcher is built from folder.FullPath
		/// before the node is stored for the handlers.
		/// </summary>
		public WatchHelper(FolderInfo folder)
			: this(folder.FullPath)
		{
			if (folder == null)
			{
				return;
			}
			_currentFolder = folder;
		}

		public WatchHelper(string path)
		{
			// For a missing directory both _path and _watcher stay null, so nothing is ever
			// watched.
			if (!CommonProvider.Directory.Exists(path))
			{
				return;
			}
			_path = path;
			_watcher = new FileSystemWatcher(path);
			_watcher.IncludeSubdirectories = false;
			// Only name changes are reported, so edits to file contents raise no events.
			_watcher.NotifyFilter = (NotifyFilters.DirectoryName | NotifyFilters.FileName);

			_watcher.Created += _watcher_Created;
			_watcher.Deleted += _watcher_Deleted;
			_watcher.Error += _watcher_Error;
			_watcher.Renamed += _watcher_Renamed;
		}

		void _watcher_Renamed(object sender, RenamedEventArgs e)
		{
			LogHelper.Log("FileSystemWatch Rename:{0}-->{1}", e.OldFullPath, e.FullPath);
			lock (_currentFolder)
			{
				if (CommonProvider.IsNotNull(_currentFolder.ChildNodes))
				{
					// Folder renames are matched first. A match returns early, so the file list is
					// searched only when no child node matched.
					var renameFolder = _currentFolder.ChildNodes.FirstOrDefault(o => CommonProvider.IsPathEqual(o.FullPath, e.OldFullPath));
					if (renameFolder != null)
					{
						Invoke(() =>
							{
								renameFolder.FullPath = e.FullPath;
								renameFolder.DisplayName = Path.GetFileName(renameFolder.FullPath);
								// IsChecked is tri-state. Unless the parent is fully checked, a
								// renamed child that is checked or partial (true or null) is reset
								// to unchecked.
								if (!_currentFolder.IsChecked.Equals(true) && !renameFolder.IsChecked.Equals(false))
								{
									renameFolder.IsChecked = false;
								}
							});
						if (_currentFolder.IsSelectedItem)
						{
							if (FileTree != null && FileTree.Host != null)
							{
								FileTree.Host.RefreshFileView();
							}
						}

						var renamedPath = renameFolder.FullPath;
						// The tree is rebuilt and expanded to the new path later on the UI
						// dispatcher. renamedPath holds the path already set inside the
						// synchronous Invoke above. Errors are traced, not rethrown.
						Ellemex.Duplicate.Locator.UIDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
							 (System.Action)(async () =>
							 {
								 try
								 {
									 var tree = FileTree;
									 if (tree == null)
									 {
										 return;
									 }
									 await tree.InitTreeAsync(null);
									 await tree.ExpandTreeByPath(renamedPath);
								 }
								 catch (Exception exception)
								 {
									 MHStackTrace.Instance.Trace(exception);
								 }
							 }));
						return;
					}
					if (CommonProvider.IsNull(_currentFolder.AllFiles))
					{
						return;
					}
					var renameFile = _currentFolder.AllFiles.FirstOrDefault(o =>
						  CommonProvider.IsPathEqual(o, e.OldFullPath));
					if (renameFile != null)
					{
						// The new path is appended at the end rather than put back in the old
						// slot, so file order can change.
						_currentFolder.AllFiles.Remove(renameFile);
						_currentFolder.AllFiles.Add(e.FullPath);
						if (_currentFolder.IsChecked.Equals(true))
						{
							// From here on CheckedFiles and AllFiles are the same list object.
							_currentFolder.CheckedFiles = _currentFolder.AllFiles;
						}
					}
					if (_currentFolder.IsSelectedItem)
					{
						if (FileTree != null && FileTree.Host != null)
						{
							FileTree.Host.RefreshFileView();
						}
					}
				}
			}
		}

		void _watcher_Error(object sender, ErrorEventArgs e)
		{
			LogHelper.Log("FileSystemWatch Error:{0}-->{1}", e.GetException());
		}

		void _watcher_Changed(object sender, FileSystemEventArgs e)
		{
			LogHelper.Log("FileSystemWatch Changed:{0}-->{1}", e.ChangeType, e.FullPath);
		}

		void _watcher_Deleted(object sender, FileSystemEventArgs e)
		{
			LogHelper.Log("FileSystemWatch Deleted:{0}-->{1}", e.ChangeType, e.FullPath);
			string deleteFile = e.FullPath;
			lock (_currentFolder)
			{
				if (CommonProvider.IsNotNull(_currentFolder.ChildNodes))
				{
					var deleteFolder = _currentFolder.ChildNodes.FirstOrDefault(o => CommonProvider.IsPathEqual(o.FullPath, e.FullPath));
					if (deleteFolder != null)
					{
						Invoke(() =>
							{
								_currentFolder.ChildNodes.Remove(deleteFolder);
							});
						if (_currentFolder.IsSelectedItem)
						{
							if (FileTree != null && FileTree.Host != null)
							{
								FileTree.Host.RefreshFileView();
							}
						}
					}
				}
				if (CommonProvider.IsNotNull(_currentFolder.AllFiles) && _currentFolder.AllFiles.Contains(deleteFile))
				{
					Invoke(() =>
						{
							_currentFolder.AllFiles.Remove(deleteFile);
						});
				}
				if (CommonProvider.IsNotNull(_currentFolder.CheckedFiles) && _currentFolder.CheckedFiles.Contains(deleteFile))
				{
					Invoke(() =>
						{
							_currentFolder.CheckedFiles.Remove(deleteFile);
							// Removing one checked file from a fully checked folder makes it
							// partial. For example, three checked files with one deleted gives
							// IsChecked null.
							if (_currentFolder.IsChecked.Equals(true))
							{
								_currentFolder.IsChecked = null;
							}
						});
				}
				if (_currentFolder.IsSelectedItem)
				{
					if (FileTree != null && FileTree.Host != null)
					{
						FileTree.Host.RefreshFileView();
					}
				}
			}
		}

		void _watcher_Created(object sender, FileSystemEventArgs e)
		{
			lock (_currentFolder)
			{
				string newPath = e.FullPath;
				// A created path is tested as a file and then as a directory. A null AllFiles is
				// replaced by a new one-item list.
				if (CommonProvider.File.Exists(newPath))
				{
					if (CommonProvider.IsNotNull(_currentFolder.AllFiles))
					{
						if (!_currentFolder.AllFiles.Contains(newPath))
						{
							Invoke(() =>
							{
								_currentFolder.AllFiles.Add(newPath);
							});
						}
					}
					else
					{
						Invoke(
							() =>
							{
								_currentFolder.AllFiles = new List<string>() { newPath };
							});
					}
					if (_currentFolder.IsSelectedItem)
					{
						if (FileTree != null && FileTree.Host != null)
						{
							FileTree.Host.RefreshFileView();
						}
					}
				}
				if (CommonProvider.Directory.Exists(newPath))
				{
					FolderInfo newFolderInfo;
					if (_currentFolder.FileExplorerData == null)
					{
						return;
					}
					// Any exception or null result while building the new node drops the event
					// silently.
					try
					{
						var dataFactory = _currentFolder.FileExplorerData;
						dynamic newItem = dataFactory.InsertFromPath(newPath);
						if (newItem == null)
						{
							return;
						}
						newFolderInfo = DataFactory.GetFolderInfo(newItem, _currentFolder);
					}
					catch
					{
						return;
					}
					if (newFolderInfo == null)
					{
						return;
					}
					Invoke(() =>
					{
						_currentFolder.ChildNodes.Add(newFolderInfo);
					});
					// The icon is loaded on the watcher thread, and only the assignment runs on
					// the UI thread.
					var img = CommonProvider.LoadFileInfo(newPath, FileAttributes.Directory);
					Invoke(() =>
					{
						newFolderInfo.Icon = img;
					});
					if (FileTree != null)
					{
						FileTree.RefreshFolder(newFolderInfo);
						if (_currentFolder.IsSelectedItem)
						{
							if (FileTree.Host != null)
							{
								FileTree.Host.RefreshFileView();
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Blocks until the dispatcher has run the action, while the calling handler still holds
		/// the folder lock.
		/// </summary>
		private void Invoke(Action a)
		{
			FileTree.Dispatcher.Invoke(a);
		}

		public void StartWatch()
		{
			if (!CommonProvider.Directory.Exists(_path))
			{
				return;
			}
			try
			{
				if (_watcher != null)
				{
					_watcher.EnableRaisingEvents = true;
				}
			}
			catch (System.Exception ex)
			{
				LogHelper.Log(ex);
			}
		}

		public void StopWatch()
		{
			// The field is cleared before teardown, so a second call returns at once.
			var watcher = _watcher;
			_watcher = null;
			if (watcher == null)
			{
				return;
			}
			// Removing handlers with freshly created delegates works because delegates compare
			// equal by target and method. Teardown runs on the thread pool, so the caller does not
			// wait for it.
			System.Threading.Tasks.Task.Run((Action)(() =>
			{
				try
				{
					watcher.Created -= new System.IO.FileSystemEventHandler(this._watcher_Created);
					watcher.Deleted -= new System.IO.FileSystemEventHandler(this._watcher_Deleted);
					watcher.Error -= new System.IO.ErrorEventHandler(this._watcher_Error);
					watcher.Renamed -= new System.IO.RenamedEventHandler(this._watcher_Renamed);
					watcher.EnableRaisingEvents = false;
					watcher.Dispose();
				}
				catch (System.Exception ex)
				{
					LogHelper.Log(ex);
				}
			}));
		}

		private FileSystemWatcher _watcher;
		/// <summary>
		/// The node the handlers update and lock on. It stays unset when the path constructor is
		/// called directly.
		/// </summary>
		private FolderInfo _currentFolder;
		private string _path;
		/// <summary>
		/// Must be set before any event arrives, because Invoke reads its Dispatcher directly.
		/// </summary>
		public UCFileTree FileTree { get; set; }
	}
}
