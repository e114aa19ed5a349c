/*
 * Data model for a folder that loads its children and keeps them in the Children collection on the
 * dispatcher thread. BeginPopulate starts a worker thread that calls IFile.Populate, and
 * PopulateCallback marshals each batch to the dispatcher; Populate does the same load
 * synchronously on the caller's thread. State moves from Initial to Populating and then to Ready,
 * back to Initial after a failure while still Populating, or to Aborted on request. Change
 * notifications from the IFile are queued to the dispatcher, where they rename, delete or add
 * entries in Children.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Ellemex.Framework.Picker.DataLibrary;
using Ellemex.Framework.Picker.ViewModels;

namespace Ellemex.Framework.Picker.DataModel
{
    internal class FolderItemDataModel : FileItemDataModel
    {
        /// <summary>
        /// This lock is static, so every folder's worker thread takes the same one, and only one
        /// folder populates at a time across all instances.
        /// </summary>
        private static readonly object syncObject  = new object();

        /// <summary>
        /// Stays null unless the data is FileSystemFolderData.
        /// </summary>
        private readonly ItemIdentifierCollection pidl;
        private FolderItemState state = FolderItemState.Initial;
        private readonly ObservableCollection<FileItemDataModel> children = new ObservableCollection<FileItemDataModel>();

        /// <summary>
        /// Only ChangePopulatingThreadsCount, a DEBUG-only method, writes this counter.
        /// </summary>
        private static int threadsCount;

        public FolderItemDataModel(IFile fileData)
            : base(fileData)
        {
            //check the data
            if (!fileData.IsFolder)
                throw new ArgumentException("Folder data expected", "fileData");

            //subscribe for the folder data notification
            var notify = fileData as INotifyFileDataChanged;
            if (notify != null)
                notify.DataChanged += fileData_Changed;

            var data = fileData as FileSystemFolderData;
            if (data != null)
                pidl = data.PIDL;
        }

        public ItemIdentifierCollection PIDL
        {
            get { return pidl; }
        }

        public ObservableCollection<FileItemDataModel> Children
        {
            get { return children; }
        }

        public FolderItemState State
        {
            get { return state; }
            set
            {
                // Setting the same value again raises no PropertyChanged, so listeners see only
                // real transitions.
                if (value != state)
                {
                    state = value;
                    DoRaisePropertyChanged("State");
                }
            }
        }

        /// <summary>
        /// This callback is executed when the folder data is changed.
        /// It updates the "children" collection accordingly.
        /// The "children" collection always should be modified from the UI thread (reason the ObservableCollection).
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fileData_Changed(object sender, FileDataChangedEventArgs e)
        {
            try
            {
                // The outer try covers only the scheduling. Exceptions inside the queued delegates
                // are raised later on the dispatcher and are not caught here.
                switch (e.Reason)
                { 
                    case FileDataChangedReason.Renamed:
                    // For a rename, the old entry is removed by Key and the new one is inserted at
                    // the same index. Example: with four children and the renamed key at index 2,
                    // the new item goes to index 2. If the key is missing, First throws, index
                    // stays at Count (4), and the new item is appended.
                    Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate
                                                                                              {
                                                                                                  //Search the renamed item (throws an exception if item doesn't exist)
                                                                                                  int index = children.Count;
                                                                                                  try
                                                                                                  {
                                                                                                      FileItemDataModel item = children.First(p => p.Key == e.Key);
                                                                                                      index = children.IndexOf(item);
                                                                                                      children.RemoveAt(index);
                                                                                                  }
                                                                                                  catch (InvalidOperationException err)
                                                                                                  {
                                                                                                      err.Assert();
                                                                                                  }

                                                                                                  //add the new one
                                                                                                  if (e.NewObject != null)
                                                                                                      children.Insert(index, Create(e.NewObject));
                                                                                                  else
                                                                                                      Trace.Fail("Invalid argument");
                                                                                              }));
                        break;

                    case FileDataChangedReason.Deleted:
                        Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate
                                                                                        {
                                                                                            // A Deleted notice for a key that is not in Children
                                                                                            // is ignored.
                                                                                            try
                                                                                            {
                                                                                                children.Remove(children.First(p => p.Key == e.Key));
                                                                                            }
                                                                                            catch (InvalidOperationException)
                                                                                            {
                                                                                            }
                                                                                        }));
                        break;

                    case FileDataChangedReason.Added:
                        // Added items are dropped while the folder is Populating or Invalid. Only
                        // FileSystemFolderData items are added, so an added plain file gets no
                        // child entry.
                        Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                                                                                        {
                                                                                            //this is abnormal
                                                                                            if (State == FolderItemState.Populating || State == FolderItemState.Invalid)
                                                                                            {
                                                                                                Trace.Fail("Invalid state");
                                                                                                return;
                                                                                            }

                                                                                            if (e.NewObject != null)
                                                                                            {
                                                                                                if (e.NewObject is FileSystemFolderData)
                                                                                                {
                                                                                                    FileSystemFolderData targetfoldData = (FileSystemFolderData)e.NewObject;
                                                                                                    // When either icon is missing, both are replaced by
                                                                                                    // the parent's icons, which changes the data object
                                                                                                    // itself.
                                                                                                    if(targetfoldData.SmallIcon == null || targetfoldData.SmallIconOpen == null)
                                                                                                    {
                                                                                                        //Copy the parents folder's Icon to children.
                                                                                                        targetfoldData.SmallIcon = SmallIcon;
                                                                                                        targetfoldData.SmallIconOpen = SmallIconOpen;
                                                                                                    }

                                                                                                    children.Add(Create(e.NewObject));
                                                                                                }
                                                                                            }
                                                                                        }));
                        break;

                    default:
                        // Any other reason leaves Children unchanged.
                        Trace.TraceError("Unintelligible notification!");
                        break;
                }
            }
            catch (Exception err)
            {
                Trace.TraceInformation(err.ToString());
            }
        }

        public void BeginPopulate()
        {
            // Only an Initial folder starts a load. Populating, Ready and Aborted make this call
            // do nothing, so repeated expansion never starts a second thread.
            if (State == FolderItemState.Initial)
            {
                State = FolderItemState.Populating;

                Thread workingThread = new Thread(PopulatingThreadRoutine);
                // The apartment comes from the data object; FileSystemFileData reports STA.
                workingThread.SetApartmentState(Data.WorkApartmentState);
                workingThread.Start(null);
            }
        }

        public void Populate()
        {
            if (State == FolderItemState.Initial)
            {
                State = FolderItemState.Populating;
                // Runs the load on the calling thread, and State becomes Ready once Data.Populate
                // returns.
                Data.Populate(PopulateCallback);

                State = FolderItemState.Ready;
            }
        }

        public void AbortPopulating()
        {
            // The worker notices this only after PopulateCallback adds its next batch, and then
            // aborts its own thread. The state stays Aborted, so BeginPopulate will not restart
            // the load.
            State = FolderItemState.Aborted;
        }

        /// <summary>
        /// Passes the step to BrowserViewModel.WorkerCounterCallback. The routine below calls it
        /// with +1 before loading and -1 in finally.
        /// </summary>
        private void AlterWorkers(int Increment)
        {
            BrowserViewModel.WorkerCounterCallback(Increment);
        }

        /// <summary>
        /// This routing is used to asynchronously populating data in this object
        /// </summary>
        /// <param name="threadParam"></param>
        private void PopulatingThreadRoutine(object threadParam)
        {
            // Because the static lock is held for the whole load, other folders' workers wait
            // behind this one.
            lock (syncObject)
            {
                try
                {
                     AlterWorkers(1);
                    Data.Populate(PopulateCallback);

                    // State is changed on the dispatcher thread, so PropertyChanged reaches bound
                    // views there.
                    Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                                                                                       {
                                                                                           State = FolderItemState.Ready;
                                                                                       })
                                      );
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception err)
                {
                    Trace.TraceInformation(err.ToString());
                    // On any other failure, a folder that is still Populating has its partial
                    // Children cleared and returns to Initial, so a later BeginPopulate can retry.
                    // An Aborted folder keeps its state.
                    Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                                                                                       {
                                                                                           if (State == FolderItemState.Populating)
                                                                                           {
                                                                                               children.Clear();
                                                                                               State = FolderItemState.Initial;
                                                                                           }
                                                                                       })
                                      );
                }
                finally
                {
                     // Runs even when the thread is aborted, so each +1 is matched by a -1.
                     AlterWorkers(-1);
                }
            }
        }

        private void PopulateCallback(System.Collections.Generic.IEnumerable<IFile> files)
        {
            // Invoke waits until the batch is in Children, so the worker never runs ahead of the
            // UI copy. Create wraps each IFile as a file or folder model. Once the batch is added,
            // an Aborted state makes the worker abort its own thread, which ends Data.Populate.
            Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, 
                              new Action(() =>
                                             {
                                                 foreach(IFile file in files)
                                                 {
                                                     children.Add(Create(file));
                                                 }
                                             })
            );

            //if populating was stopped
            if (State == FolderItemState.Aborted)
                Thread.CurrentThread.Abort();
        }

        [Conditional("DEBUG")]
        private static void ChangePopulatingThreadsCount(int value)
        {
            // Calls to this method compile only in DEBUG builds, and the count is traced after
            // each change.
            threadsCount += value;

            Trace.TraceInformation("Active populating threads count {0}", threadsCount);
        }
    }
}
