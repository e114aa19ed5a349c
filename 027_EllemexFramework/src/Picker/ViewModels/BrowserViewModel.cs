/*
 * Maintains the folder tree under the desktop root and tracks the current folder that the picker
 * shows. The constructor defers loading the desktop until the dispatcher is idle, then makes that
 * root current and expands it. Each change of CurrentFolder marks folders open or closed and
 * restarts a 400 ms timer, and only when the timer ticks is "CurrentFolder" raised; that
 * notification in turn starts populating the folder and raises "Path". A static reference to the
 * latest instance lets background workers adjust a shared busy counter that drives the cursor.
 */
namespace Ellemex.Framework.Picker.ViewModels
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Threading;
	using Ellemex.Framework.Picker.DataLibrary;
	using Ellemex.Framework.Picker.DataModel;
	using Ellemex.Framework.Toolkit.TreeProvider;

	internal class BrowserViewModel : ViewModelBase, IPickerStopper
	{
		public static readonly DependencyProperty CurrentSelectedFolderProperty =
			DependencyProperty.Register("CurrentSelectedFolder", typeof(FolderItemViewModel), typeof(BrowserViewModel));

		public static readonly DependencyProperty CursorProperty =
			DependencyProperty.Register("Cursor", typeof(Cursor), typeof(BrowserViewModel), new UIPropertyMetadata(Cursors.Arrow));

		public static readonly DependencyProperty ShowNewFolderButtonProperty =
			DependencyProperty.Register("ShowNewFolderButton", typeof(bool), typeof(BrowserViewModel));
		/// <summary>
		/// Set by every constructor call, so the static WorkerCounterCallback always reaches the
		/// most recently created instance.
		/// </summary>
		private static BrowserViewModel browser;
		private FolderItemViewModel currentFolder;
		private FolderItemViewModel previousSelectedFolder;
		private DispatcherTimer delayedTimer;

		/// <summary>
		/// Expands the folder asynchronously.
		/// </summary>
		/// <param name="folder">The folder.</param>
		public void ExpandFolderAsync(FolderItemViewModel folder)
		{
			// Queued at ApplicationIdle priority, so the expansion happens after work already
			// pending on the dispatcher.
			this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate { folder.IsExpanded = true; }));
		}

		private readonly ObservableCompositeCollection<FolderItemViewModel> fileSystemTree = new ObservableCompositeCollection<FolderItemViewModel>();

		public BrowserViewModel()
		{
			browser = this;
			this.ShowNewFolderButton = true;

			this.PropertyChanged += this.BrowserViewModel_PropertyChanged;

			this.Dispatcher.BeginInvoke(
				DispatcherPriority.ApplicationIdle,
				new Action(
					() =>
						{
							IntPtr pidl;
							// A nonzero result leaves the tree empty and no current folder is set.
							int hr = NativeMethods.SHGetSpecialFolderLocation(
								IntPtr.Zero,
								NativeMethods.CSIDL.DESKTOP,
								out pidl);
							if (hr != 0)
							{
								return;
							}

							fileSystemTree.Content.Add(
								this.CreateViewModelTree(new FileSystemFolderData("Desktop", new ItemIdentifierCollection(pidl), this)));


							// The first item of the list just added becomes the current folder and
							// is expanded later.
							this.CurrentFolder = fileSystemTree[0];
							this.ExpandFolderAsync(fileSystemTree[0]);
						}));
		}

		private IList CreateViewModelTree(IFile fileData)
		{
			var rootItem = new FolderItemViewModel(this, new FolderItemDataModel(fileData));
			// The collection returned is the root item's FoldersTree, not the root item alone, and
			// it is added as one part of the composite collection.
			return rootItem.FoldersTree;
		}

		public event StopEventHandler StopEvent;

		/// <summary>
		/// Handlers are invoked one after another on the calling thread; with none attached this
		/// does nothing.
		/// </summary>
		public void OnStop()
		{
			if (this.StopEvent != null)
			{
				this.StopEvent();
			}
		}

		public INodeFilter Filter { get; set; }

		public IList<FolderItemViewModel> FileSystemTree
		{
			get { return this.fileSystemTree; }
		}

		internal ListBox FolderTree { get; set; }

		/// <summary>
		/// Walks from the current folder up through Parent links, so for Desktop &gt; C: &gt; Data
		/// it yields Data, C:, Desktop; Path reverses this into root-first order.
		/// </summary>
		private IEnumerable<FolderItemViewModel> ReversePath
		{
			get
			{
				FolderItemViewModel item = this.CurrentFolder;
				while (item != null)
				{
					yield return item;

					item = item.Parent;
				}
			}
		}

		public IEnumerable<FolderItemViewModel> Path
		{
			get { return this.ReversePath.Reverse(); }
		}

		public Dictionary<string, IEnumerable<string>> IndexedFolders { get; set; }

		public FolderItemViewModel PreviousSelectedFolder
		{
			get
			{
				return this.previousSelectedFolder;
			}
			set
			{
				this.previousSelectedFolder = value;
				this.DoRaisePropertyChanged("PreviousSelectedFolder");
			}
		}

		public FolderItemViewModel CurrentSelectedFolder
		{
			get { return (FolderItemViewModel)GetValue(CurrentSelectedFolderProperty); }
			set { SetValue(CurrentSelectedFolderProperty, value); }
		}

		public FolderItemViewModel CurrentFolder
		{
			get
			{
				return this.currentFolder;
			}
			set
			{
				if (this.currentFolder != value)
				{
					// The folder being left is marked closed before the new one is chosen, which
					// the open-folder icon depends on.
					if (this.currentFolder != null)
					{
						this.currentFolder.IsOpen = false;
					}

					// For null, the first folder on the old path, counted from the root, that is
					// not expanded becomes current; if every folder on it is expanded, the old
					// folder stays current and is reopened.
					if (value == null)
					{
						foreach (FolderItemViewModel folder in this.Path)
						{
							if (!folder.IsExpanded)
							{
								this.currentFolder = folder;
								break;
							}
						}
					}
					else
					{
						this.currentFolder = value;
					}

					if (this.currentFolder != null)
					{
						this.currentFolder.IsOpen = true;

						this.currentFolder.ShowInTree();
					}

					// Changes that arrive before the timer ticks lead to a single "CurrentFolder"
					// notification.
					this.InitDelayedCurrentFolderChangedNotification();
				}
			}
		}

		private void InitDelayedCurrentFolderChangedNotification()
		{
			if (this.delayedTimer == null)
			{
				this.delayedTimer = new DispatcherTimer();
				this.delayedTimer.Tick += this.delayedTimer_Tick;
			}

			this.delayedTimer.Interval = TimeSpan.FromMilliseconds(400);
			this.delayedTimer.Start();
		}

		private void delayedTimer_Tick(object sender, EventArgs e)
		{
			if (this.delayedTimer != null)
			{
				// Stopping the timer makes each start produce exactly one notification.
				this.delayedTimer.Stop();
			}

			this.DoRaisePropertyChanged("CurrentFolder");
		}

		private static int workerCounter = 0;
		/// <summary>
		/// Only +1 and -1 are accepted. The counter is changed on the dispatcher thread, so calls
		/// from worker threads do not race on it; after two +1 calls and one -1 the count is 1 and
		/// the cursor stays AppStarting until it falls back to 0. An instance must exist before
		/// this is called.
		/// </summary>
		public static void WorkerCounterCallback(int Increment)
		{
			if (Increment != 1 && Increment != -1)
			{
				throw new Exception("Invalid increment value");
			}

			browser.Dispatcher.BeginInvoke(
				new Action(
					delegate
						{
							workerCounter += Increment;
							browser.Cursor = workerCounter > 0 ? Cursors.AppStarting : Cursors.Arrow;
						}),
				new object[0]);
		}

		public Cursor Cursor
		{
			get { return (Cursor)GetValue(CursorProperty); }
			set { SetValue(CursorProperty, value); }
		}

		private void BrowserViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "CurrentFolder")
			{
				// Population starts only after the delayed notification, not at the moment the
				// folder is set.
				if (this.CurrentFolder != null)
				{
					this.CurrentFolder.DataModel.BeginPopulate();
				}

				this.DoRaisePropertyChanged("Path");
			}
		}

		internal void SelectFolder(FolderItemViewModel folder)
		{
			this.FolderTree.SelectedItem = folder;
			// The container is null when the item has no generated container, and then only the
			// selection changes.
			var item = (ListBoxItem)this.FolderTree.ItemContainerGenerator.ContainerFromItem(folder);
			if (item != null)
			{
				item.Focus();
			}
		}

		internal bool IsPartOfPath(FolderItemViewModel value)
		{
			return this.ReversePath.Any(item => item == value);
		}

		internal event EventHandler<FindFolderEventArgs> FindFolderBroadcast;

		/// <summary>
		/// Handlers set Folder and UnmatchedPart on the shared arguments; with no handler, or none
		/// matching, both come back null.
		/// </summary>
		internal FolderItemViewModel FindFolder(Uri uri, out string unmatchedPart)
		{
			var e = new FindFolderEventArgs(uri);

			if (this.FindFolderBroadcast != null)
			{
				this.FindFolderBroadcast(this, e);
			}

			unmatchedPart = e.UnmatchedPart;
			return e.Folder;
		}

		public Uri InitialUri { get; set; }

		public bool ShowNewFolderButton
		{
			get { return (bool)GetValue(ShowNewFolderButtonProperty); }
			set { SetValue(ShowNewFolderButtonProperty, value); }
		}
	}
}
