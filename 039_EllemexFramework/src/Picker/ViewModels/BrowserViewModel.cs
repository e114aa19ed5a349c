/*
 * A WPF view model for a shell folder browser. The constructor defers setup to application-idle
 * time: it gets the desktop item identifier list, builds the root of the folder tree from it,
 * makes that root the current folder and expands it. Setting CurrentFolder closes the old folder,
 * opens and reveals the new one, and starts a 400 ms timer. The timer tick raises the
 * CurrentFolder change, and the class's own handler then starts populating that folder and raises
 * Path. Static members count background workers to switch the cursor, and FindFolder asks event
 * subscribers to resolve a URI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Ellemex.Framework.Picker.DataLibrary;
using Ellemex.Framework.Picker.DataModel;
using Ellemex.Framework.Toolkit.TreeProvider;


namespace Ellemex.Framework.Picker.ViewModels
{
	internal class BrowserViewModel : ViewModelBase, IPickerStopper
	{
		#region Constructors and Destructors

		public BrowserViewModel()
		{
			// The static field keeps the most recently constructed instance, and
			// WorkerCounterCallback uses it, so a second browser replaces the first.
			browser = this;

            ShowNewFolderButton = true;

			PropertyChanged += BrowserViewModel_PropertyChanged;

			// Adding delayed initialization, because many bindings might not be set at the moment of
			// class instantiation and there is no quick way to check if bindings are already in place.

			Dispatcher.BeginInvoke(
				DispatcherPriority.ApplicationIdle, new Action(() =>
																	{
				                                                     IntPtr pidlDesktop;
					                                                     // A nonzero result leaves the tree empty and
					                                                     // CurrentFolder null.
					                                                     if (NativeMethods.SHGetSpecialFolderLocation(IntPtr.Zero, NativeMethods.CSIDL.DESKTOP, out pidlDesktop) != 0) return;
					fileSystemTree.Content.Add(
						CreateViewModelTree(
							new FileSystemFolderData("Desktop", new ItemIdentifierCollection(pidlDesktop), this)));
					// The tree was empty before the Add, so index 0 is the first item of the list
					// that CreateViewModelTree returned.
					CurrentFolder = fileSystemTree[0];
					ExpandFolderAsync(fileSystemTree[0]);
				}));
		}

		#endregion

		#region Properties

		public INodeFilter Filter { get; set; }

		public IList<FolderItemViewModel> FileSystemTree
		{
			get { return fileSystemTree; }
		}

		internal ListBox FolderTree { get; set; }

		/// <summary>
		/// Walks Parent links from CurrentFolder upward, so the current folder comes first and the
		/// root comes last; it yields nothing when CurrentFolder is null. Path reverses this into
		/// root-first order.
		/// </summary>
		private IEnumerable<FolderItemViewModel> ReversePath
		{
			get
			{
				FolderItemViewModel folder = CurrentFolder;
				while (folder != null)
				{
					yield return folder;
					folder = folder.Parent;
				}
			}
		}

		public IEnumerable<FolderItemViewModel> Path { get
		{
			return ReversePath.Reverse();
		}}

        public Dictionary<string, IEnumerable<string>> IndexedFolders { get; set; }

		public FolderItemViewModel PreviousSelectedFolder
		{
			get { return previousSelectedFolder; }
			set
			{
				previousSelectedFolder = value;
				DoRaisePropertyChanged("PreviousSelectedFolder");
			}
		}

		public static readonly DependencyProperty CurrentSelectedFolderProperty =
			DependencyProperty.Register("CurrentSelectedFolder", typeof(FolderItemViewModel), typeof(BrowserViewModel));

		public FolderItemViewModel CurrentSelectedFolder
		{
			get { return (FolderItemViewModel)GetValue(CurrentSelectedFolderProperty); }
			set { SetValue(CurrentSelectedFolderProperty, value); }
		}

		public FolderItemViewModel CurrentFolder
		{
			get { return currentFolder; }

			set
			{
				if (currentFolder != value)
				{
					if (currentFolder != null) currentFolder.IsOpen = false;
					
					// Path still reflects the old current folder here. Example: for Desktop > C: >
					// Users where only Users is unexpanded, currentFolder becomes Users; if every
					// folder is expanded, the old folder stays current.
					if (value == null)
					{
						// assigning null folder just to notify, treeview didn't load folder yet
						foreach (FolderItemViewModel folder in Path)
						{
							if (!folder.IsExpanded)
							{
								currentFolder = folder;
								break;
							}
						}
					}
					else
						currentFolder = value;

					FolderItemViewModel f = currentFolder;
					if (f != null)
					{
						f.IsOpen = true;
						f.ShowInTree();
					}

					// The CurrentFolder notification comes later from the timer tick, not from
					// this setter.
					InitDelayedCurrentFolderChangedNotification();
				}
			}
		}

		private void InitDelayedCurrentFolderChangedNotification()
		{
			if (delayedTimer == null)
			{
				delayedTimer = new System.Windows.Threading.DispatcherTimer();
				delayedTimer.Tick += delayedTimer_Tick;
			}
			delayedTimer.Interval = TimeSpan.FromMilliseconds(400);
			delayedTimer.Start();
		}

		private void delayedTimer_Tick(object sender, EventArgs e)
		{
			if (delayedTimer != null) delayedTimer.Stop();
			DoRaisePropertyChanged("CurrentFolder");
		}

		/// <summary>
		/// Only +1 or -1 is accepted. The change is applied on the browser's dispatcher, so the
		/// counter is only modified on that thread. Example: +1, +1, -1 leaves 1, so the cursor
		/// stays AppStarting until one more -1 arrives.
		/// </summary>
		public static void WorkerCounterCallback(int Increment)
		{
			if ((Increment != 1) && (Increment != -1)) throw new Exception("Invalid increment value");
			browser.Dispatcher.BeginInvoke(new Action(() => {
				workerCounter += Increment;
				browser.Cursor = workerCounter > 0 ? Cursors.AppStarting : Cursors.Arrow; }));
		}

		public Cursor Cursor
		{
			get { return (Cursor)GetValue(CursorProperty); }
			set { SetValue(CursorProperty, value); }
		}

		/// <summary>
		/// Runs for this object's own notifications, including the delayed CurrentFolder one, which
		/// triggers population of the new folder and a Path refresh.
		/// </summary>
		private void BrowserViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "CurrentFolder")
			{
				if (CurrentFolder != null)
					CurrentFolder.DataModel.BeginPopulate();
				DoRaisePropertyChanged("Path");
			}
		}

		public event StopEventHandler StopEvent;

		/// <summary>
		/// Invokes the subscribers, if any, with no arguments.
		/// </summary>
		public void OnStop()
		{
			if (StopEvent != null) StopEvent();
		}

		#endregion

		/// <summary>
		/// FolderTree must be set. The container can be null when the item has no generated
		/// container yet, and then focus is skipped.
		/// </summary>
		internal void SelectFolder(FolderItemViewModel folder)
		{
			FolderTree.SelectedItem = folder;
			ListBoxItem f = (ListBoxItem)FolderTree.ItemContainerGenerator.ContainerFromItem(folder);
			if (f != null) f.Focus();
		}

        /// <summary>
        /// Deferred to idle priority so the expansion runs after pending dispatcher work.
        /// </summary>
        public void ExpandFolderAsync(FolderItemViewModel folder) 
        {
            Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() => folder.IsExpanded = true));
        }

		#region Fields

        private readonly ObservableCompositeCollection<FolderItemViewModel> fileSystemTree =
			new ObservableCompositeCollection<FolderItemViewModel>();
		private FolderItemViewModel currentFolder;
		private FolderItemViewModel previousSelectedFolder;

		#endregion

		internal bool IsPartOfPath(FolderItemViewModel value)
		{
			return ReversePath.Any(item => item == value);
		}

		internal event EventHandler<FindFolderEventArgs> FindFolderBroadcast;

        /// <summary>
        /// Subscribers of FindFolderBroadcast fill in Folder and UnmatchedPart on the shared event
        /// args. With no subscribers, the result is whatever the args hold after construction.
        /// </summary>
        internal FolderItemViewModel FindFolder(Uri uri, out string unmatchedPart)
		{
			FindFolderEventArgs e = new FindFolderEventArgs(uri);
			if (FindFolderBroadcast != null) FindFolderBroadcast(this, e);
			unmatchedPart = e.UnmatchedPart;
			return e.Folder;
		}

		/// <summary>
		/// Wraps the file data in a data model and a view model and returns that view model's
		/// FoldersTree list, which the caller adds to the composite tree.
		/// </summary>
		private IList CreateViewModelTree(IFile fileData)
		{
			FolderItemDataModel rootFolder = new FolderItemDataModel(fileData);
			FolderItemViewModel folder = new FolderItemViewModel(this, rootFolder);
			return folder.FoldersTree;
        }

		public Uri InitialUri { get; set; }


        /// <summary>
        /// WPF requires static dependency property fields
        /// </summary>
        public static readonly DependencyProperty CursorProperty =
            DependencyProperty.Register("Cursor", typeof(Cursor), typeof(BrowserViewModel),
                          new UIPropertyMetadata(Cursors.Arrow));

        private DispatcherTimer delayedTimer;

        public static readonly DependencyProperty ShowNewFolderButtonProperty = DependencyProperty.Register("ShowNewFolderButton", typeof(Boolean), typeof(BrowserViewModel));
        public bool ShowNewFolderButton
        {
            get
            {
                return (bool)GetValue(ShowNewFolderButtonProperty);
            }
            set
            {
                SetValue(ShowNewFolderButtonProperty, value);
            }
        }


        private static BrowserViewModel browser;

        private static int workerCounter;
	}
}
