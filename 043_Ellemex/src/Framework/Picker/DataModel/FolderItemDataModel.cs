/*
 * Presents a folder as a tree node whose Children collection is filled from the underlying IFile
 * and kept in step with its change notifications. Population runs on the caller's thread
 * (Populate) or on a new thread with the apartment state the data asks for (BeginPopulate). Either
 * way, batches of files arrive through PopulateCallback and are added on the dispatcher thread.
 * State goes from Invalid to Populating to Ready, or back to Invalid on failure; Aborted makes the
 * worker abort itself at the next batch. Rename, delete and add notifications are queued to the
 * dispatcher at idle priority and matched against existing children by Key.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Ellemex.Duplicate;
using Ellemex.Framework.Picker.DataLibrary;
using Ellemex.Framework.Picker.ViewModels;

namespace Ellemex.Framework.Picker.DataModel
{
  /// <summary>
  /// A model associated with a read-only folder.
  /// </summary>
  internal class FolderItemDataModel : FileItemDataModel
  {
  #region Properties

    /// <summary>
    /// Gets the pidl of the folder.
    /// </summary>
    public ItemIdentifierCollection PIDL
    {
      get { return pidl; }
    }

    /// <summary>
    /// Gets the collection of folders nested inside the folder.
    /// </summary>
    public ObservableCollection<FileItemDataModel> Children
    {
      get { return children; }
  }

    /// <summary>
    /// Gets or sets a value indicating the state of this folder.
    /// </summary>
    public FolderItemState State
    {
      get { return state; }
      set
      {
        // PropertyChanged is raised only on a real change.
        if (value != state)
        {
          state = value;
          DoRaisePropertyChanged("State");
        }
      }
    }
  #endregion

  #region Methods

    /// <summary>
    /// DataChanged may arrive on a watcher thread, so each case queues its work to the dispatcher.
    /// The surrounding try covers only the queuing, not the queued delegates.
    /// </summary>
    private void fileData_Changed(object sender, FileDataChangedEventArgs e)
    {
      try
        {
            switch (e.Reason)
            {
                case FileDataChangedReason.Renamed:
                    Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate
                        {
                            // The renamed child is replaced at its own index; for children [a, b,
                            // c], renaming b to d gives [a, d, c]. If no child has the old key,
                            // First throws, indexAdd keeps Count and the new child is appended.
                            int indexAdd = children.Count;
                            try
                            {
                                FileItemDataModel item = children.First(item1 => item1.Key == e.Key);
                                indexAdd = children.IndexOf(item);
                                children.RemoveAt(indexAdd);
                            }
                            catch (InvalidOperationException ex)
                            {
                                ex.Assert();
                            }

                            if (e.NewObject != null)
                            {
                                children.Insert(indexAdd, Create(e.NewObject));
                            }
                            else
                            {
                                Trace.Fail("Invalid argument");
                            }
                        }));
                    break;
                case FileDataChangedReason.Deleted:
                    Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(delegate
                        {
                            try
                            {
                                // Deleting a key that no child has is silently ignored.
                                children.Remove(children.First(item => item.Key == e.Key));
                            }
                            catch (InvalidOperationException)
                            {
                            }
                        }));
                    break;
                case FileDataChangedReason.Added:
                    Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new Action(()=>
                    {
                      // Additions are accepted unless the folder is Populating or Invalid;
                      // otherwise the notification is dropped and traced.
                      if (State != FolderItemState.Populating && State != FolderItemState.Invalid)
                            {
                                if (e.NewObject != null)
                                {
                                    // Objects built from watcher events carry no icons, so the
                                    // parent folder's icons are borrowed.
                                    var item = ((FileSystemFileData)e.NewObject);
                                    if (item.SmallIcon == null || item.SmallIconOpen == null)
                                    {
                                        item.SmallIcon = SmallIcon;
                                        item.SmallIconOpen = SmallIconOpen;
                                    }
                                    children.Add(Create(e.NewObject));
                                }
                            }
                            else
                            {
                                Trace.Fail("Invalid state");
                            }

                        }));
                    break;
                default:
                    Trace.TraceError("Unintelligible notification!");
                    break;
            }
        }
      catch (Exception ex)
      {
          Trace.TraceInformation(ex.ToString());
      }
    }

    public void BeginPopulate()
    {
      // Runs only from Invalid, and State becomes Populating on the calling thread before the
      // worker starts, so a repeated call does nothing.
      if (State == FolderItemState.Invalid)
      {
        State = FolderItemState.Populating;
        var thread = new Thread(PopulatingThreadRoutine);
        // FileSystemFileData and its folder subclass ask for STA here.
        thread.SetApartmentState(Data.WorkApartmentState);
        thread.Start();
      }
  }

    public void Populate()
    {
      if (State == FolderItemState.Invalid)
      {
        State = FolderItemState.Populating;
          // Runs on the caller's thread; State becomes Ready only after every batch has gone
          // through PopulateCallback.
          Data.Populate((PopulateCallback) PopulateCallback);
          State = FolderItemState.Ready;
      }
    }

    public void AbortPopulating()
    {
      // Takes effect only when PopulateCallback next runs on the worker thread.
      State = FolderItemState.Aborted;
  }

    /// <summary>
    /// Static, so population threads across all folder models run one at a time; later threads wait
    /// here.
    /// </summary>
    private static readonly object syncObject = new object();

    private void AlterWorkers(int Increment)
    {
        BrowserViewModel.WorkerCounterCallback(Increment);
    }

    private void PopulatingThreadRoutine(object threadParam)
    {
      lock (syncObject)
      {
        try
        {
            // Paired with the decrement in finally, so the shared worker count drops even after an
            // abort.
            AlterWorkers(1);
            Data.Populate((PopulateCallback) PopulateCallback);
            
            Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                                                                               {
                                                                                   State = FolderItemState.Ready;
                                                                               }));
        }
        catch (ThreadAbortException)
        {
            // thread cancel
        }
        catch (Exception ex)
        {
            Trace.TraceInformation(ex.ToString());
            // On failure the partial children are cleared and State returns to Invalid, so a later
            // BeginPopulate starts again.
            Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
                                                                               {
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
        // Invoke blocks the worker until the batch is added, so children keep enumeration order
        // and the next batch waits.
        Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
            {
                foreach (IFile f in files)
                {
                    children.Add(Create(f));
                }

            }));

        if (State == FolderItemState.Aborted)
        {
            // This ThreadAbortException is caught in PopulatingThreadRoutine, which skips setting
            // Ready.
            Thread.CurrentThread.Abort();
        }
    }

    /// <summary>
    /// Calls to this method are compiled only in DEBUG builds.
    /// </summary>
    [Conditional("DEBUG")]
    private static void ChangePopulatingThreadsCount(int value)
    {
      threadsCount += value;

      Trace.TraceInformation("Active populating threads count {0}", threadsCount);
  }
  #endregion

  #region Constructors and Destructors

    public FolderItemDataModel(IFile fileData)
        : base(fileData)
    {
      // Non-folder data is rejected. Change notifications are subscribed only if the data supports
      // them, and the pidl is taken only from FileSystemFolderData; otherwise it stays null.
      if (!fileData.IsFolder)
      {
        throw new ArgumentException("Folder data expected", "fileData");
      }

      var f = fileData as INotifyFileDataChanged;
      if (f != null)
      {
        f.DataChanged += fileData_Changed;
      }

      var data = fileData as FileSystemFolderData;
      if (data != null)
      {
        pidl = data.PIDL;
      }
  }
  #endregion

  #region Private Members

    private FolderItemState state;
    private readonly ItemIdentifierCollection pidl;

    private readonly ObservableCollection<FileItemDataModel> children = new ObservableCollection<FileItemDataModel>();
    
    private static int threadsCount;

  #endregion
  }
}
