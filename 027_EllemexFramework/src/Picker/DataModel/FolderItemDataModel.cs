/*
 * Folder data model that loads its children from the wrapped IFile and keeps them in step with
 * change notifications. BeginPopulate loads on a new thread and Populate loads on the caller's
 * thread. Both start only from the Invalid state, and both feed PopulateCallback, which adds each
 * batch to Children on the dispatcher thread. State goes from Invalid to Populating to Ready. It
 * returns to Invalid when a background load fails, and becomes Aborted when AbortPopulating asks
 * the loader to stop at its next batch. Add, delete and rename notifications are queued to the
 * dispatcher at idle priority, so every change this class makes to Children runs on that thread.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Ellemex.Framework.Picker.DataLibrary;

namespace Ellemex.Framework.Picker.DataModel
{
    internal class FolderItemDataModel : FileItemDataModel
    {
        private FolderItemState state;
        private readonly ObservableCollection<FileItemDataModel> children = new ObservableCollection<FileItemDataModel>();
        /// <summary>
        /// Set only when the data is a FileSystemFolderData; null otherwise.
        /// </summary>
        private readonly ItemIdentifierCollection pidl;

        public FolderItemDataModel(IFile fileData) : base(fileData)
        {
            if(!fileData.IsFolder)
            {
                throw new ArgumentException("Folder data expected", "fileData");
            }

            var notify = fileData as INotifyFileDataChanged;
            // Only data that raises change notifications gets live updates. Other folders change
            // only through population.
            if (notify != null)
            {
                notify.DataChanged += fileData_Changed;
            }

            var desktopFolder = fileData as FileSystemFolderData;
            if (desktopFolder != null)
            {
                this.pidl = desktopFolder.PIDL;
            }
        }

        public ItemIdentifierCollection PIDL
        {
            get { return this.pidl; }
        }

        public ObservableCollection<FileItemDataModel> Children
        {
            get
            {
                return children;
            }
        }

        public FolderItemState State
        {
            get
            {
                return state;
            }
            set
            {
                // Assigning the current state again raises nothing.
                if (value != state)
                {
                    state = value;
                    DoRaisePropertyChanged("State");
                }
            }
        }

        private void fileData_Changed(object sender, FileDataChangedEventArgs e)
        {
            try
            {
                switch (e.Reason)
                {
                    case FileDataChangedReason.Renamed:
                        // Replaces the old child in place. With children [a, b, c] and b renamed,
                        // b is removed at index 1 and the new model is inserted at index 1. If no
                        // child has the old key, First throws, the index stays at Count and the
                        // new item is appended.
                        Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            int renameIndex = children.Count;

                            try
                            {
                                var originalItem = children.First(item => item.Key == e.Key);
                                renameIndex = children.IndexOf(originalItem);
                                children.RemoveAt(renameIndex);
                            }
                            catch (InvalidOperationException ioe)
                            {
                                CustomExtensions.Assert(ioe);
                            }

                            // A null replacement is reported through Trace instead of being
                            // inserted, even though the old child may already have been removed.
                            if (e.NewObject != null)
                            {
                                children.Insert(renameIndex, Create(e.NewObject));
                            }
                            else
                            {
                                Trace.Fail("Invalid argument");
                            }
                        }));

                        break;
                    case FileDataChangedReason.Deleted:
                        Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            try
                            {
                                // If no child has the key, First throws and the removal is skipped
                                // without any report.
                                this.children.Remove(this.children.First(item => item.Key == e.Key));
                            }
                            catch (InvalidOperationException)
                            {
                            }
                        }));
                        break;
                    case FileDataChangedReason.Added:
                        Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            // Additions are dropped while State is Populating or Invalid.
                            if (State == FolderItemState.Populating || State == FolderItemState.Invalid)
                            {
                                Trace.Fail("Invalid state");
                                return;
                            }

                            if (e.NewObject != null)
                            {
                                // Only FileSystemFolderData additions are added. A new folder that
                                // lacks either icon takes both icons from this folder.
                                if (e.NewObject is FileSystemFolderData)
                                {
                                    FileSystemFolderData folden = (FileSystemFolderData) e.NewObject;
                                    if (folden.SmallIcon == null || folden.SmallIconOpen == null)
                                    {
                                        folden.SmallIcon = this.SmallIcon;
                                        folden.SmallIconOpen = this.SmallIconOpen;
                                    }
                                    this.children.Add(Create(e.NewObject));
                                }
                            }
                        }));
                        break;
                    default:
                        Trace.TraceError("Unintelligible notification!");
                        break;
                }
            }
            catch (Exception ex) { Trace.TraceInformation(ex.ToString()); }
        }

        public void BeginPopulate()
        {
            // Returns at once unless State is Invalid, so repeated expands start at most one load
            // until a failure resets the state.
            if (State != FolderItemState.Invalid)
            {
                return;
            }


            State = FolderItemState.Populating;

            Thread thread = new Thread(PopulatingThreadRoutine);
            // The worker thread gets the apartment state the IFile asks for.
            thread.SetApartmentState(Data.WorkApartmentState);
            thread.Start(null);
        }

        /// <summary>
        /// Loads on the calling thread.
        /// </summary>
        public void Populate()
        {
            if (State != FolderItemState.Invalid)
            {
                return;
            }

            State = FolderItemState.Populating;

            // Blocks until Data.Populate returns; each batch passes through PopulateCallback as on
            // the background path.
            this.Data.Populate(this.PopulateCallback);
            State = FolderItemState.Ready;
        }

        public void AbortPopulating()
        {
            // Only takes effect in PopulateCallback, which checks for it after each batch, so a
            // load is never stopped partway through a batch.
            State = FolderItemState.Aborted;
        }

        private void AlterWorkers(int Increment)
        {
            Ellemex.Framework.Picker.ViewModels.BrowserViewModel.WorkerCounterCallback(Increment);
        }

        private void PopulatingThreadRoutine(object threadParam)
        {
            // syncObject is static, so across all folders only one background load runs at a time,
            // and other loader threads wait here.
            lock (syncObject)
            { 
                try
                {
                    // Reports one more active worker to BrowserViewModel; the finally block
                    // reports it finished on every exit.
                    AlterWorkers(1);

                    this.Data.Populate(this.PopulateCallback);

                    // This runs on the loader thread, so the state change goes through the
                    // dispatcher.
                    Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                    {
                        State = FolderItemState.Ready;
                    }));
                }
                catch (ThreadAbortException)
                {
                }
				catch (Exception ex) 
				{
					Trace.TraceInformation(ex.ToString()); 
					Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
					{
						// Clears the partial children and returns the state to Invalid, so the
						// next BeginPopulate starts again from the beginning.
						children.Clear();
						State = FolderItemState.Invalid;
					}));
				}
                finally
                {
                    AlterWorkers(-1);
                }
            }
        }

        private void PopulateCallback(System.Collections.Generic.IEnumerable<IFile> files)
        {
            // Invoke waits until the batch has been added on the dispatcher thread, so the loader
            // never gets ahead of the UI. When called on the dispatcher's own thread, the action
            // runs inline.
            Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                foreach (IFile file in files)
                {
                    children.Add(Create(file));
                }
            }));

            // Checked after each batch has been added, so an abort keeps the children already
            // delivered.
            if (State == FolderItemState.Aborted)
            {
                System.Threading.Thread.CurrentThread.Abort();
            }
        }

        private static readonly object syncObject = new object();

        private static int threadsCount;

        [Conditional("DEBUG")]
        private static void ChangePopulatingThreadsCount(int value)
        {
            threadsCount += value;
            Trace.TraceInformation("Active populating threads count {0}", threadsCount);
        }
    }
}
