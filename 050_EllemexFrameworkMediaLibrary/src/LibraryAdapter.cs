/*
 * Wraps a library object that is created lazily and used only through one dispatcher thread per
 * adapter, so that all database work runs on that thread. The first read of the MediaLibrary
 * property builds the library on the dispatcher. If building throws, it reports a reset and tries
 * once more, then hooks the library's change events and republishes them through the adapter's own
 * events. For read-only adapters it drops most of them. Callers reach the library through the
 * Invoke overloads, which wait for the dispatcher, or the BeginInvoke overloads, which only queue
 * the work. A static registry maps each dispatcher thread to its adapter for FromThread and
 * CloseAll, and a corruption counter kept both globally and in the library decides when thumbnail
 * state is reset.
 */
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmBasics.Helper;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core;
using System.Data.SQLite;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace Ellemex.Framework.MediaLibrary
{
  /// <summary>
  /// Base for concrete adapters. A subclass must supply ReportImmediately and may override the
  /// On... hooks, Shutdown and AllFileStorageFolders. Its resources are released through Close, not
  /// through IDisposable.
  /// </summary>
  [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Close is more appropriate.")]
  public abstract class LibraryAdapter
  {
    /// <summary>
    /// A library that shares no indexed folders with other programs (a device library).
    /// </summary>
    protected LibraryAdapter(string fileNamePrefix, bool isReadOnly, LibraryFeatures supportedFeatures, ISimpleIpc ipc, IGlobalMetadataProvider globalMetadataProvider, IGlobalStreamThumbnailProvider thumbnailProvider, IObjectIdPathMapper objectIdPathMapper)
      : this(fileNamePrefix, isReadOnly, supportedFeatures, ipc, globalMetadataProvider, thumbnailProvider, objectIdPathMapper, null)
    {
    }

    //使用线程的ApartmentState.MTA  
    protected LibraryAdapter(string fileNamePrefix, bool isReadOnly, LibraryFeatures supportedFeatures, ISimpleIpc ipc, IGlobalMetadataProvider globalMetadataProvider, IGlobalStreamThumbnailProvider thumbnailProvider, IObjectIdPathMapper objectIdPathMapper, ISharedIndexedFolderSettings sharedIndexerSettings)
    {
      System.Diagnostics.Trace.TraceInformation("LibraryAdapter(), " + fileNamePrefix);

      // The dispatcher thread comes first because its Thread is the registry key below and its
      // Dispatcher gets the unhandled-exception handler. Every later database call in this class
      // is sent to it.
      thread = new ForegroundThreadWithDispatcher(fileNamePrefix + ".DatabaseDispatcherThread", ApartmentState.MTA);
      
      this.fileNamePrefix = fileNamePrefix;
      IsReadOnly = isReadOnly;
      SupportedFeatures = supportedFeatures;
      this.ipc = ipc;
      // The IPC channel may be null. Then no thumbnail-reset message can arrive, and Close skips
      // the matching unsubscribe.
      if (ipc != null)
      {
        ipc.MessageReceived += IpcMessageReceived;
      }
      this.globalMetadataProvider = globalMetadataProvider;
      this.globalThumbnailProvider = thumbnailProvider;
      this.ObjectIdPathMapper = objectIdPathMapper;
      this.sharedIndexerSettings = sharedIndexerSettings;
      // Exceptions that escape work running on the database dispatcher go to
      // databaseDispatcherThread_UnhandledException. There a DataException turns into the static
      // DatabaseCorrupt event.
      thread.Dispatcher.UnhandledException += databaseDispatcherThread_UnhandledException;

      // Keyed by the dispatcher's Thread, so code running on that thread can find its adapter
      // through FromThread. Close removes the entry again under the same lock.
      lock (adapterLocker)
      {
        activeAdapters[thread.Thread] = this;
      }
      this.SmmSyncAdapter = new SmmSyncAdapter(this);
      // Synchronization stays blocked from construction until SmmSynchronize is called, which
      // clears this flag.
      this.SmmSyncAdapter.PreventSmmSynchronize = true;
      // long.MinValue marks that no change index was kept before an upgrade. SmmSynchronize passes
      // the stored value on and puts this marker back.
      this.ChangedIndexBeforeUpgrade = long.MinValue;
    }

    /// <summary>
    /// The instance events relay the matching MediaLibrary events that the MediaLibrary getter (or
    /// OnMediaLibraryLoaded) hooks up. DatabaseCorrupt is static, so one subscriber hears about
    /// every adapter whose dispatcher met a DataException.
    /// </summary>
    public event EventHandler<EventArgs> MediaLibraryLoaded;
    public event EventHandler<EventArgs> MediaLibraryUnloading;
    public event EventHandler<MediaLibraryDeviceChangedEventArgs> DeviceChanged;
    public event EventHandler<MediaLibraryFilesChangedEventArgs> FilesChanged;
    public event EventHandler<FolderRenameEventArgs> FolderRenamed;
    public event EventHandler<FolderChangedEventArgs> FolderChanged;
    public event EventHandler<PlaylistFileChangedEventArgs> PlaylistFileChanged;
    public event EventHandler<EventArgs> FileScannerSettingsChanged;
    public event EventHandler<IndexedFoldersChangedEventArgs> IndexedFoldersChanged;
    public static event EventHandler<DispatcherUnhandledExceptionEventArgs> DatabaseCorrupt;
    public event EventHandler<TagsChangedEventArgs> TagsChanged;
    public event EventHandler<TagKeyListChangedEventArgs> TagKeyListChanged;
    public event EventHandler<FaceChangedEventArgs> FaceChanged;
    public event EventHandler<PlaylistsChangedEventArgs> PlaylistsChanged;
    public event EventHandler<PersonChangedEventArgs> PersonChanged;
    public event EventHandler<ErasingCompletedEventArgs> ErasingCompleted;
    public event EventHandler<SmartAlbumTagsChangedEventArgs> SmartAlbumTagChanged;
    public event EventHandler<SmartAlbumsChangedEventArgs> SmartAlbumsChanged;
    public event EventHandler<EventArgs> DriveStateUpdated;
    public event EventHandler<PlaceChangedEventArgs> PlaceChanged;
    public event EventHandler<PlaceFileChangedEventArgs> PlaceFileChanged;
    public event EventHandler<ShareChangedEventArgs> ShareChanged;
    public event EventHandler<ShareFileChangedEventArgs> ShareFileChanged;
    public event EventHandler<MovieAndTVShowChangedEventArgs> MovieAndTVShowChanged;
    public event EventHandler<MovieAndTVShowFileChangedEventArgs> MovieAndTVShowFileChanged;
    public event EventHandler<TVShowEpisodeChangedEventArgs> TVShowEpisodeChanged;
    public event EventHandler<TVShowSeason.TVShowSeasonChangedEventArgs> TVShowSeasonChanged;
    public event EventHandler<Face2ChangedEventArgs> Face2Changed;
    public event EventHandler<Person2ChangedEventArgs> Person2Changed;
    
    private readonly string fileNamePrefix;

    public bool IsReadOnly { get; private set; }

    public abstract bool ReportImmediately { get; }

    public LibraryFeatures SupportedFeatures { get; private set; }

    /// <summary>
    /// Volatile so the unlocked null checks in the getter, IsMediaLibraryLoaded and Close see a
    /// published instance. It is set under syncMediaLibrary and cleared by Close, the Terminated
    /// handler and ShutdownFromUnitTest.
    /// </summary>
    private volatile MediaLibrary mediaLibrary;
    //必须是线程安全的
    private TaskScheduler taskScheduler;

    private ISimpleIpc ipc;

    internal SmmSyncAdapter SmmSyncAdapter { get; private set; }

    public bool IsMediaLibraryLoaded
    {
      get { return mediaLibrary != null; }
    }

    /// <summary>
    /// Read only when the library is constructed, so setting it after the first MediaLibrary access
    /// has no effect on the open library.
    /// </summary>
    private string libraryFolder = MediaLibrary.DefaultLibraryFolder;
    public string LibraryFolder
    {
      get { return libraryFolder; }
      set
      {
        if (libraryFolder != value)
        {
          libraryFolder = value;
        }
      }
    }

    /// <summary>
    /// Passed to the first construction attempt only. The recovery attempt in the getter passes
    /// true in its place.
    /// </summary>
    private bool needUpdateDrives = true;
    public bool NeedUpdateDrives
    {
      get { return needUpdateDrives; }
      set
      {
        if (needUpdateDrives == value) return;
        needUpdateDrives = value;
      }
    }

    public InvalidDatabaseException InvalidDatabaseException
    {
      get;
      set;
    }

    /// <summary>
    /// One profiler shared by all synchronous Invoke overloads. It samples each call, including the
    /// time spent waiting for the dispatcher, against a 300 ms threshold.
    /// </summary>
    private ThresholdProfiler prof = new ThresholdProfiler("LA.Invoke", 300);
    public MediaLibrary GetMediaLibrary()
    {
      return MediaLibrary;
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    protected MediaLibrary MediaLibrary
    {
      get
      {
        // The thread field is copied once because Close, the Terminated handler and a failed
        // creation can set it to null at any time. With no thread the getter skips creation and
        // returns whatever mediaLibrary holds, so after a failed creation it keeps returning null
        // without retrying.
        var dispatcherThread = this.thread;
        if (mediaLibrary == null && dispatcherThread != null)
        {
          // Double-checked locking: only one caller builds the library, and the others block here
          // and then see the published instance.
          lock (syncMediaLibrary)
          {
            if (mediaLibrary == null)
            {
              // If the dispatcher thread ends, the Terminated handler disposes the library and
              // drops the thread, so the Invoke overloads then do nothing.
              dispatcherThread.Terminated += databaseDispatcherThread_Terminated;
              // Construction runs synchronously on the dispatcher thread, and the calling thread
              // waits here for the result or for null.
              mediaLibrary = dispatcherThread.Dispatcher.Invoke(delegate
              {
                MediaLibrary library;
                try
                {
                  library = new MediaLibrary(LibraryFolder, fileNamePrefix, IsReadOnly, SupportedFeatures, ipc, globalMetadataProvider, globalThumbnailProvider, ObjectIdPathMapper, sharedIndexerSettings, this, OnMediaLibraryUpgrading, ReportImmediately, NeedUpdateDrives);
                }
                catch (Exception ex)
                {
                  System.Diagnostics.Trace.TraceError(ex.ToString());
                  // These three exception types end creation at once with null, without trying
                  // again. A SQLiteException goes on to recovery without a stack-trace report, and
                  // every other type is reported and then also goes to recovery.
                  if (ex is ArgumentException || ex is System.Configuration.ConfigurationErrorsException || ex is MetadataException)
                  {
                    // these exceptions are known and expected; no recovery is attempted
                    return null;
                  }
                  else if (ex is System.Data.SQLite.SQLiteException)
                  {
                     // logging of exception is not required if these exceptions appear, they are known and are expected
                  }
                  else
                  {
                    //report any exception as an assert to find the reason and to fix it
                    MHStackTrace.Instance.Trace(ex);
                  }
                  
                  // Only the message and the two versions are kept. Callers can read them after a
                  // failed load until Close clears the property.
                  var invEx = ex as InvalidDatabaseException;
                  if (invEx != null)
                  {
                    this.InvalidDatabaseException = new InvalidDatabaseException(invEx.Message, invEx.RequiredVersion, invEx.CurrentVersion);
                  }

                  System.Diagnostics.Trace.TraceInformation("trying to recover from database corruption");
                  // After reporting the reset, the second attempt differs from the first only in
                  // passing true for the last argument instead of NeedUpdateDrives. If that also
                  // throws, the getter ends up with null.
                  DatabaseErrorEvents.ReportDatabaseResetOnError(this);

                  try
                  {
                    library = new MediaLibrary(LibraryFolder, fileNamePrefix, IsReadOnly, SupportedFeatures, ipc, globalMetadataProvider, globalThumbnailProvider, ObjectIdPathMapper, sharedIndexerSettings, this, OnMediaLibraryUpgrading, ReportImmediately, true);
                  }
                  catch (Exception recoveryEx)
                  {
                    MHStackTrace.Instance.Trace(recoveryEx);
                    library = null;
                  }
                }

                return library;
              });

              if (mediaLibrary == null)
              {
                // reference to MediaLibrary is set right after construction
                // (must be done from the dispatcher thread before loading has completed)
                // -> if something goes wrong during construction, we must clean up here
                dispatcherThread = Interlocked.Exchange(ref this.thread, null);
                if (dispatcherThread != null)
                {
                    // Interlocked.Exchange lets exactly one caller take the thread out of the
                    // field. Its Dispose is posted to the application's dispatcher rather than run
                    // here. Because the field is now null, IsLibraryAvailable stays false and the
                    // Invoke overloads return without running.
                    Application.Current.Dispatcher.BeginInvoke(
                    new Action(() => dispatcherThread.Dispose()));
                }
              }
              else
              {
                System.Diagnostics.Trace.TraceInformation("{0} OnLoaded", this);
                // The handlers are attached and the loaded hook runs on the dispatcher thread, in
                // the same synchronous call, before the getter returns the new library to anyone.
                dispatcherThread.Dispatcher.Invoke(() =>
                {
                  mediaLibrary.DeviceChanged += this.mediaLibrary_DeviceChanged;
                  mediaLibrary.FilesChanged += this.mediaLibrary_FilesChanged;
                  mediaLibrary.FolderRenamed += this.mediaLibrary_FolderRenamed;
                  mediaLibrary.FolderChanged += this.mediaLibrary_FolderChanged;
                  mediaLibrary.PlaylistFileChanged += this.mediaLibrary_PlaylistFileChanged;
                  mediaLibrary.TagsChanged += this.mediaLibrary_TagsChanged;
                  mediaLibrary.TagKeyListChanged += this.mediaLibrary_TagKeyListChanged;
                  mediaLibrary.FaceChanged += this.mediaLibrary_FaceChanged;
                  mediaLibrary.PersonChanged += this.mediaLibrary_PersonChanged;
                  mediaLibrary.ErasingCompleted += this.mediaLibrary_ErasingCompleted;
                  mediaLibrary.PlaylistsChanged += this.mediaLibrary_PlaylistsChanged;
                  mediaLibrary.SmartAlbumTagChanged += this.mediaLibrary_SmartAlbumTagsChanged;
                  mediaLibrary.SmartAlbumsChanged += this.mediaLibrary_SmartAlbumsChanged;
                  mediaLibrary.DriveStateUpdated += mediaLibrary_DriveStateUpdated;
                  mediaLibrary.PlaceChanged += mediaLibrary_PlaceChanged;
                  mediaLibrary.PlaceFileChanged += mediaLibrary_PlaceFileChanged;
                  mediaLibrary.ShareChanged += mediaLibrary_ShareChanged;
                  mediaLibrary.ShareFileChanged += mediaLibrary_ShareFileChanged;
                  mediaLibrary.MovieAndTVShowChanged += mediaLibrary_MovieAndTVShowChanged;
                  mediaLibrary.MovieAndTVShowFileChanged += mediaLibrary_MovieAndTVShowFileChanged;
                  mediaLibrary.TVShowEpisodeChanged += MediaLibrary_TVShowEpisodeChanged;
                  mediaLibrary.TVShowSeasonChanged += MediaLibrary_TVShowSeasonChanged;
                  mediaLibrary.Face2Changed += mediaLibrary_Face2Changed;
                  mediaLibrary.Person2Changed += mediaLibrary_Person2Changed;
                  OnMediaLibraryLoaded(mediaLibrary);
                });

                // Both run on the calling thread after wiring. The count check may queue a
                // thumbnail reset, and the write-back task starts only once the library exists.
                CheckThumbnailDatabaseCorruptionCount(mediaLibrary);

                WriteBackMetadataTask.StartTaskMediaLibraryLoaded(this);
              }
            }
          }
        }
        return mediaLibrary;
      }
    }

    /// <summary>
    /// Created on first use. If two threads race, CompareExchange publishes only the first
    /// instance, and the loser is shut down at once so just one scheduler stays alive.
    /// </summary>
    public TaskScheduler TaskScheduler
    {
      get
      {
        if (taskScheduler == null)
        {
          var mockImpl = new TaskScheduler(ipc);
          if (Interlocked.CompareExchange(ref taskScheduler, mockImpl, null) != null)
          {
            mockImpl.Shutdown();
          }
        }
        return taskScheduler;
      }
    }

    private IGlobalMetadataProvider globalMetadataProvider;
    public IGlobalMetadataProvider GlobalMetadataProvider
    {
      get { return globalMetadataProvider; }
    }

    private IGlobalStreamThumbnailProvider globalThumbnailProvider;
    public IGlobalStreamThumbnailProvider GlobalThumbnailProvider
    {
      get { return globalThumbnailProvider; }
    }

    public IObjectIdPathMapper ObjectIdPathMapper { get; private set; }

    private ISharedIndexedFolderSettings sharedIndexerSettings;

    public ISimpleIpc SimpleIpc
    {
      get { return ipc; }
    }

    /// <summary>
    /// Unlike IsMediaLibraryLoaded, this reads the property and so creates the library on first
    /// use. It is false when creation failed or the adapter is closed.
    /// </summary>
    public bool IsLibraryAvailable
    {
      get { return MediaLibrary != null; }
    }

    /// <summary>
    /// Goes straight to the library property on the calling thread, creating the library if needed,
    /// rather than through Invoke.
    /// </summary>
    public FileScannerSettings FileScannerSettings
    {
      get { return MediaLibrary.FileScannerSettings; }
      set { MediaLibrary.FileScannerSettings = value; }
    }

    public long ChangedIndexBeforeUpgrade { get; set; }

    /// <summary>
    /// Queues the update on the dispatcher and returns at once. When the adapter has no thread
    /// nothing is queued.
    /// </summary>
    public void BeginUpdateNetworkDrives()
    {
      BeginInvoke((MediaLibrary library) => library.UpdateNetworkDrives(null));
    }

    private static object adapterLocker = new object();
    private static Dictionary<Thread, LibraryAdapter> activeAdapters = new Dictionary<Thread, LibraryAdapter>();

    private ForegroundThreadWithDispatcher thread;
    private object syncMediaLibrary = new object();

    /// <summary>
    /// Throws SmmException when the thread belongs to no live adapter, for example after Close
    /// removed its entry.
    /// </summary>
    public static LibraryAdapter FromThread(Thread thread)
    {
      LibraryAdapter result = null;
      lock (adapterLocker)
      {
        if (!activeAdapters.TryGetValue(thread, out result))
          throw new SmmException("No library adapter for the passed thread available. Maybe a shutdown has already happened.");
      }
      return result;
    }

    public static void CloseAll()
    {
      LibraryAdapter[] currentAdapters = null;

      //lock of currentAdapters is necessary, too, because .xaml design objects have a new instance
      //of application which closes media library in a different thread while the list is processed.
      lock (adapterLocker)
      {
        // A snapshot is needed because Close takes adapterLocker and removes its own entry, which
        // would break an enumeration of the live dictionary.
        currentAdapters = activeAdapters.Values.ToArray<LibraryAdapter>();
      }

      foreach (var adapter in currentAdapters)
      {
        adapter.Close();
      }
    }

    /// <summary>
    /// The sender passed to subscribers is always this adapter.
    /// </summary>
    protected virtual void OnDatabaseCorrupt(LibraryAdapter libraryAdapter, DispatcherUnhandledExceptionEventArgs e)
    {
      var handler = DatabaseCorrupt;
      if (handler != null)
        handler(this, e);
    }

    /// <summary>
    /// Throws on null. These two events are hooked here rather than in the getter's list.
    /// MediaLibraryLoaded is queued at SystemIdle, so it fires only after the dispatcher has
    /// cleared pending work of higher priority, and never if the thread is already gone.
    /// </summary>
    protected virtual void OnMediaLibraryLoaded(MediaLibrary value)
    {
      if (value == null) throw new ArgumentNullException("value");
  
      value.FileScannerSettingsChanged += MediaLibrary_FileScannerSettingsChanged;
      value.IndexedFoldersChanged += IndexedFolders_IndexedFoldersChanged;

      var t = thread;
      if (t == null) return;
      t.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new Action(() =>
      {
        if (MediaLibraryLoaded != null) { MediaLibraryLoaded(this, EventArgs.Empty); }
      }));
    }

    protected virtual void OnMediaLibraryUnloading()
    {
      if (MediaLibraryUnloading != null) MediaLibraryUnloading(this, EventArgs.Empty);
    }

    /// <summary>
    /// Handed to the MediaLibrary constructor as a callback. The base does nothing, and derived
    /// adapters can react to an upgrade here.
    /// </summary>
    protected virtual void OnMediaLibraryUpgrading(MediaLibraryUpgradingEvent upgradingArgument)
    {
    }

    /// <summary>
    /// Virtual entry point for shutdown. The base just closes.
    /// </summary>
    public virtual void Shutdown()
    {
      Close();
    }

    /// <summary>
    /// Can be called more than once, since every step checks for null and the fields are cleared
    /// afterward. The order is: let async work finish, detach handlers, stop the scheduler, dispose
    /// the sync adapter, raise MediaLibraryUnloading, drop and dispose the thread, dispose the
    /// library, detach IPC.
    /// </summary>
    public void Close()
    {
      if (mediaLibrary != null)
      {
        // Waiting first lets pending asynchronous calls finish while the handlers are still
        // attached.
        mediaLibrary.WaitAllAysncInvokeFinished();
        mediaLibrary.DeviceChanged -= this.mediaLibrary_DeviceChanged;
        mediaLibrary.FilesChanged -= this.mediaLibrary_FilesChanged;
        mediaLibrary.FolderRenamed -= this.mediaLibrary_FolderRenamed;
        mediaLibrary.FolderChanged -= this.mediaLibrary_FolderChanged;
        mediaLibrary.PlaylistFileChanged -= this.mediaLibrary_PlaylistFileChanged;
        mediaLibrary.TagsChanged -= this.mediaLibrary_TagsChanged;
        mediaLibrary.TagKeyListChanged -= this.mediaLibrary_TagKeyListChanged;
        mediaLibrary.FaceChanged -= this.mediaLibrary_FaceChanged;
        mediaLibrary.PersonChanged -= this.mediaLibrary_PersonChanged;
        mediaLibrary.ErasingCompleted -= this.mediaLibrary_ErasingCompleted;
        mediaLibrary.PlaylistsChanged -= this.mediaLibrary_PlaylistsChanged;
        mediaLibrary.SmartAlbumTagChanged -= this.mediaLibrary_SmartAlbumTagsChanged;
        mediaLibrary.SmartAlbumsChanged -= this.mediaLibrary_SmartAlbumsChanged;
        mediaLibrary.DriveStateUpdated -= mediaLibrary_DriveStateUpdated;
        mediaLibrary.PlaceChanged -= mediaLibrary_PlaceChanged;
        mediaLibrary.PlaceFileChanged -= mediaLibrary_PlaceFileChanged;
      }
      if (taskScheduler != null)
      {
        taskScheduler.Shutdown();
      }
      
      if (this.SmmSyncAdapter != null)
      {
        this.SmmSyncAdapter.Dispose();
        this.SmmSyncAdapter = null;
      }
      
      // Raised while the library object still exists, before it and its thread are disposed.
      OnMediaLibraryUnloading();

      if (thread != null)
      {
        // Removed from the registry before the thread is disposed, so FromThread stops returning
        // this adapter.
        lock (adapterLocker)
        {
          activeAdapters.Remove(thread.Thread);
        }
        thread.Dispose();
        thread = null;
      }
      if (mediaLibrary != null)
      {
        mediaLibrary.Dispose();
        mediaLibrary = null;
      }

      if (ipc != null)
      {
        ipc.MessageReceived -= IpcMessageReceived;
      }

      // Clears the error kept from a failed load, so a closed adapter reports none.
      this.InvalidDatabaseException = null;
    }

    /// <summary>
    /// False when there is no thread, so a closed adapter never claims the caller is on its
    /// dispatcher.
    /// </summary>
    public bool CheckAccess()
    {
      var t = thread;
      if (t != null) return t.CheckAccess();
      else return false;
    }

    private void databaseDispatcherThread_UnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
    {
      var ex = e.Exception;
      // A DataException counts as database corruption: it is reported and marked handled so the
      // dispatcher keeps running. Any other exception is only passed to the disk-full check and is
      // left unhandled here.
      if (ex is DataException)
      {
        OnDatabaseCorrupt(this, e);
        e.Handled = true;
      }
      else
      {
        DiskFullHandler.HandleIfDiskFullException(ex);
      }
    }

    /// <summary>
    /// The thread has ended, so the library is disposed and both fields are cleared. Later Invoke
    /// calls then return at once, or return default.
    /// </summary>
    private void databaseDispatcherThread_Terminated(object sender, EventArgs e)
    {
      if (mediaLibrary != null)
      {
        mediaLibrary.Dispose();
        mediaLibrary = null;
      }
      thread = null;
    }

    /// <summary>
    /// Drops the event when the adapter is read-only. Otherwise it calls the handler through an
    /// EventProfiler, which checks the call against profilerArguments (300 ms).
    /// </summary>
    private void CallHandler<TEventArgs>(EventHandler<TEventArgs> handler, object sender, TEventArgs e)
      where TEventArgs : EventArgs
    {
      if (this.IsReadOnly == true) return;

      var tmp = handler;
      if (tmp != null)
      {
        var delegateTime = new EventProfiler<TEventArgs>(tmp, profilerArguments);
        delegateTime.Call(sender, e);
      }
    }

    /// <summary>
    /// Same 300 ms limit for both: one times relayed events, the other times delegates queued
    /// through BeginInvoke. Neither shows an assertion.
    /// </summary>
    private static readonly DelegateProfilerArguments profilerArguments = new DelegateProfilerArguments() { MaxTimeInMilliseconds = 300, Message = "ML.Save Callback Too Slow:", ShallShowAssertion = false };
    private static readonly DelegateProfilerArguments beginInvokeProfilerArguments = new DelegateProfilerArguments() { MaxTimeInMilliseconds = 300, Message = "LA.BegInv Too Slow Alert:", ShallShowAssertion = false };


    private void mediaLibrary_DeviceChanged(object sender, MediaLibraryDeviceChangedEventArgs e)
    {
      CallHandler(DeviceChanged, sender, e);
    }

    private void mediaLibrary_FilesChanged(object sender, MediaLibraryFilesChangedEventArgs e)
    {
      CallHandler(FilesChanged, sender, e);
    }

    private void mediaLibrary_FolderRenamed(object sender, FolderRenameEventArgs e)
    {
      CallHandler(FolderRenamed, sender, e);
    }

    private void mediaLibrary_FolderChanged(object sender, FolderChangedEventArgs e)
    {
      CallHandler(FolderChanged, sender, e);
    }

    private void mediaLibrary_PlaylistFileChanged(object sender, PlaylistFileChangedEventArgs e)
    {
      CallHandler(PlaylistFileChanged, sender, e);
    }

    /// <summary>
    /// Indexed-folder and scanner-setting events are passed on even for read-only adapters, and
    /// without timing.
    /// </summary>
    private void IndexedFolders_IndexedFoldersChanged(object sender, IndexedFoldersChangedEventArgs e)
    {
      var handler = IndexedFoldersChanged;
      if (handler != null)
        handler(sender, e);
    }

    private void MediaLibrary_FileScannerSettingsChanged(object sender, EventArgs e)
    {
      var handler = FileScannerSettingsChanged;
      if (handler != null)
        handler(sender, e);
    }

    private void mediaLibrary_TagsChanged(object sender, TagsChangedEventArgs e)
    {
      CallHandler(TagsChanged, sender, e);
    }

    private void mediaLibrary_TagKeyListChanged(object sender, TagKeyListChangedEventArgs e)
    {
      CallHandler(TagKeyListChanged, sender, e);
    }

    private void mediaLibrary_PlaylistsChanged(object sender, PlaylistsChangedEventArgs e)
    {
      CallHandler(PlaylistsChanged, sender, e);
    }

    private void mediaLibrary_SmartAlbumTagsChanged(object sender, SmartAlbumTagsChangedEventArgs e)
    {
      CallHandler(SmartAlbumTagChanged, sender, e);
    }

    private void mediaLibrary_SmartAlbumsChanged(object sender, SmartAlbumsChangedEventArgs e)
    {
      CallHandler(SmartAlbumsChanged, sender, e);
    }

    private void mediaLibrary_DriveStateUpdated(object sender, EventArgs e)
    {
      CallHandler(DriveStateUpdated, sender, e);
    }

    /// <summary>
    /// Only the thumbnail-reset message is acted on; any other message is ignored. It compares the
    /// counters again against the current library.
    /// </summary>
    private void IpcMessageReceived(object sender, ISimpleIpcEventArgs e)
    {
      var msg = e.Message;
      switch (msg)
      {
        case SimpleIpcMessage.ThumbnailDatabaseResetRequired:
          CheckThumbnailDatabaseCorruptionCount(mediaLibrary);
          break;
      }
    }

    private void mediaLibrary_FaceChanged(object sender, FaceChangedEventArgs e)
    {
      CallHandler(FaceChanged, sender, e);
    }

    private void mediaLibrary_PersonChanged(object sender, PersonChangedEventArgs e)
    {
      // Same read-only rule as CallHandler, but the handler is called directly without timing.
      // Person2Changed and ErasingCompleted below do the same.
      if (this.IsReadOnly == true) return;

      var handler = PersonChanged;
      if (handler != null)
        handler(sender, e);
    }

    private void mediaLibrary_Face2Changed(object sender, Face2ChangedEventArgs e)
    {
      CallHandler(Face2Changed, sender, e);
    }

    private void mediaLibrary_Person2Changed(object sender, Person2ChangedEventArgs e)
    {
      if (this.IsReadOnly == true) return;

      var handler = Person2Changed;
      if (handler != null)
        handler(sender, e);
    }

    private void mediaLibrary_ErasingCompleted(object sender, ErasingCompletedEventArgs e)
    {
      if (this.IsReadOnly == true) return;

      var handler = ErasingCompleted;
      if (handler != null)
        handler(sender, e);
    }

    private void mediaLibrary_PlaceChanged(object sender, PlaceChangedEventArgs e)
    {
      CallHandler(PlaceChanged, sender, e);
    }

    private void mediaLibrary_PlaceFileChanged(object sender, PlaceFileChangedEventArgs e)
    {
      CallHandler(PlaceFileChanged, sender, e);
    }

    private void mediaLibrary_ShareChanged(object sender, ShareChangedEventArgs e)
    {
      CallHandler(ShareChanged, sender, e);
    }

    private void mediaLibrary_ShareFileChanged(object sender, ShareFileChangedEventArgs e)
    {
      CallHandler(ShareFileChanged, sender, e);
    }

    private void mediaLibrary_MovieAndTVShowChanged(object sender, MovieAndTVShowChangedEventArgs e)
    {
      CallHandler(MovieAndTVShowChanged, sender, e);
    }

    private void mediaLibrary_MovieAndTVShowFileChanged(object sender, MovieAndTVShowFileChangedEventArgs e)
    {
      CallHandler(MovieAndTVShowFileChanged, sender, e);
    }

    private void MediaLibrary_TVShowEpisodeChanged(object sender, TVShowEpisodeChangedEventArgs e)
    {
      CallHandler(TVShowEpisodeChanged, sender, e);
    }

    private void MediaLibrary_TVShowSeasonChanged(object sender, TVShowSeason.TVShowSeasonChangedEventArgs e)
    {
      CallHandler(TVShowSeasonChanged, sender, e);
    }

    /// <summary>
    /// One key for two stores: the global metadata provider's configuration and this library's own
    /// Configuration table.
    /// </summary>
    internal const string keyThumbnailDatabaseCorruptionCount = "ThumbnailStreamProvider.CorruptionCount";
    /// <summary>
    /// Resets thumbnail state when this library's stored counter differs from the global one.
    /// Example: global "3", local "2" means a reset is queued and "3" is written locally. Global
    /// empty is treated as "0", so a library with no local entry (also 0) is left alone. Text that
    /// does not parse as an integer on either side forces the reset.
    /// </summary>
    private void CheckThumbnailDatabaseCorruptionCount(MediaLibrary library)
    {
      if (!this.IsMediaLibraryLoaded) return;

      bool bForce = false;
      string globalCountText = GlobalMetadataProvider.GetConfiguration(keyThumbnailDatabaseCorruptionCount);
      int globalCount = 0;
      if (!String.IsNullOrEmpty(globalCountText))
      {
        if (!Int32.TryParse(globalCountText, out globalCount))
        {
          bForce = true;
        }
      }
      else
      {
        globalCountText = "0";
      }

      // Runs synchronously on the dispatcher. bForce is captured, so a parse failure found outside
      // the lambda also counts inside it.
      library.Invoke((MediaLibrary mediaLibrary) =>
      {
        int lclCount = 0;
        var lclConfigEntry = mediaLibrary.Entities.Configuration.Where(config => config.Key.CompareTo(keyThumbnailDatabaseCorruptionCount) == 0).FirstOrDefault();
        if (lclConfigEntry != null && !String.IsNullOrEmpty(lclConfigEntry.Value))
        {

          if (!Int32.TryParse(lclConfigEntry.Value, out lclCount))
          {
            bForce = true;
          }
        }

        // After a reset the local value is set to the global text, so the same difference does not
        // trigger again on the next check.
        if (lclCount != globalCount || bForce)
        {
          ResetThumbnailState(mediaLibrary);
          SetThumbnailDatabaseCorruptionCount(mediaLibrary, globalCountText);
        }
      });
    }

    /// <summary>
    /// Inserts the local counter row if it is missing, otherwise overwrites its value, then saves.
    /// The caller must already be on the dispatcher thread.
    /// </summary>
    private static void SetThumbnailDatabaseCorruptionCount(MediaLibrary mediaLibrary, string globalCountText)
    {
      var lclConfigEntry = mediaLibrary.Entities.Configuration.Where(item => item.Key == keyThumbnailDatabaseCorruptionCount).FirstOrDefault();
      if (lclConfigEntry == null)
      {
        lclConfigEntry = Configuration.CreateConfiguration(keyThumbnailDatabaseCorruptionCount, globalCountText);
        mediaLibrary.Entities.AddToConfiguration(lclConfigEntry);
      }
      else
      {
        lclConfigEntry.Value = globalCountText;
      }
      mediaLibrary.Save(true);
    }

    /// <summary>
    /// The TaskScheduler getter creates a scheduler on first use. The reset is queued as a task,
    /// not run inline on the dispatcher.
    /// </summary>
    private void ResetThumbnailState(MediaLibrary library)
    {
      if (TaskScheduler != null)
      {
        var task = new ResetThumbnailStateTask(library);
        TaskScheduler.Add(task);
      }
    }

    public void AddFileChangedEventSink(long primaryKey, IWeakEventListener eventSink)
    {
      // Passes the listener to the library for the file with this primary key. It runs on the
      // calling thread and creates the library if needed.
      this.MediaLibrary.AddFileChangedEventSink(primaryKey, eventSink);
    }

    #region File storage methods
    public string GetFileStorageRootFolder(string key)
    {
      // The library decides the folder for the key. The call runs on the calling thread, not
      // through the dispatcher.
      return this.MediaLibrary.BuildFileStorageRootFolder(key);
    }

    /// <summary>
    /// Where the library kept the thumbnail of a size for the file of a guid (before the thumbnails
    /// moved to the global thumbnail provider): the "Thumbnails" storage, one folder per size.
    /// </summary>
    public string GetThumbnailPath(string guid, ThumbnailSize size)
    {
      // Throws for a null or empty guid. Example: guid "abc" and a size whose numeric value is 2
      // give <Thumbnails root>\2\abc.jpg, with the number written in invariant culture.
      if (string.IsNullOrEmpty(guid)) throw new ArgumentException("A file guid is required.", "guid");
      return System.IO.Path.Combine(this.MediaLibrary.BuildFileStorageRootFolder("Thumbnails"),
        ((int)size).ToString(System.Globalization.CultureInfo.InvariantCulture), guid + ".jpg");
    }

    /// <summary>
    /// The folder of the library's file storage that holds the face images.
    /// </summary>
    public string GetFaceRootFolder()
    {
      return this.MediaLibrary.BuildFileStorageRootFolder("Faces");
    }

    public string GetFileStorageItemPath(string storageKey, string itemGuid, string extension)
    {
      // The library builds a file path for the item that is unique within the storage.
      return this.MediaLibrary.BuildUniqueFilePath(storageKey, itemGuid, extension);
    }

    public virtual IEnumerable<string> AllFileStorageFolders
    {
      // The base reports no folders and returns a new empty list on each read. Derived adapters
      // override it.
      get { return new List<string>(); }
    }
    #endregion File storage methods

    public void ShutdownFromUnitTest()
    {
      // Drops the library but keeps the adapter usable: a fresh dispatcher thread replaces the
      // disposed one, so the next MediaLibrary access builds a new library on it.
      if (mediaLibrary != null)
      {
        mediaLibrary.Dispose();
        mediaLibrary = null;
      }
      if (thread != null)
      {
        thread.Dispose();
        thread = new ForegroundThreadWithDispatcher("MediaLibraryAdapter.DatabaseDispatcherThread", ApartmentState.MTA);
      }
    }

    #region SmmSynchronize

    /// <summary>
    /// Unblocks synchronization for good, then hands over the change index recorded before an
    /// upgrade. It resets that index to the long.MinValue marker so it is used only once.
    /// </summary>
    public Ellemex.Framework.SmmBasics.Task SmmSynchronize(EventHandler<TaskCompletedEventArgs> completedHandler = null)
    {
      this.SmmSyncAdapter.PreventSmmSynchronize = false;
      var oldChangedIndex = this.ChangedIndexBeforeUpgrade;
      this.ChangedIndexBeforeUpgrade = long.MinValue;
      return this.SmmSyncAdapter.SmmSynchronize(completedHandler, oldChangedIndex);
    }
    #endregion SmmSynchronize

    #region ThumbnailUpgrade
    public Ellemex.Framework.SmmBasics.Task SmmThumbnailUpgrade(IGlobalThumbnailProvider oldProvider)
    {
      // Needs an old provider and an already loaded library. This check does not load the library
      // lazily.
      if (oldProvider == null)
      {
        throw new ArgumentNullException("oldProvider");
      }

      if (this.IsMediaLibraryLoaded == false)
      {
        throw new MediaLibraryException("MediaLibrary is not loaded!");
      }

      return ThumbnailUpgrade.UpgradeThumbnailDatabase(this.GlobalThumbnailProvider, oldProvider, this);
    }
    #endregion // ThumbnailUpgrade

    public void ProcessSmmException(Exception ex)
    {      
      // Only a thumbnail provider exception caused by InvalidDataException triggers a new
      // corruption-count check. Every other exception is ignored here.
      var tex = ex as Ellemex.Framework.SmmBasics.ThumbnailProviderException;
      if (tex != null && tex.InnerException != null && tex.InnerException is System.IO.InvalidDataException)
      {
        CheckThumbnailDatabaseCorruptionCount(mediaLibrary);
      }
    }

    public static bool IsNamePlainInDatabase(LibraryFeatures supportFeatures)
    {
      // Bit test: the names are plain unless the EncryptedNames flag is set. Example: features
      // with only other flags set give true.
      return (supportFeatures & LibraryFeatures.EncryptedNames) == 0;
    }

    public void Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
    {
      if (action == null)
      {
        throw new ArgumentNullException("action");
      }

      // A closed adapter quietly skips the action. When the caller is already on the dispatcher
      // the action runs inline; otherwise this call blocks until the dispatcher has run it at the
      // given priority.
      var t = thread;
      if (t == null) return;
      {
        using (prof.CreateSample())
        {
          if (t.CheckAccess())
          {
            action();
          }
          else
          {
            t.Invoke(priority, action);
          }
        }
      }
    }

    public void Invoke(Action<MediaLibrary> action, DispatcherPriority priority = DispatcherPriority.Normal)
    {
      if (action == null)
      {
        throw new ArgumentNullException("action");
      }

      var t = thread;
      if (t == null) return;
      {

        using (prof.CreateSample())
        {
          if (t.CheckAccess())
          {
            action(MediaLibrary);
          }
          else
          {
            // The MediaLibrary property is read inside the delegate, on the dispatcher thread, so
            // any lazy creation also happens there.
            t.Invoke(priority, new Action(() => action(this.MediaLibrary)));
          }
        }
      }
    }

    public void Invoke<TArgument>(TArgument arg, Action<MediaLibrary, TArgument> action, DispatcherPriority priority = DispatcherPriority.Normal)
    {
      if (action == null)
      {
        throw new ArgumentNullException("action");
      }

      var t = thread;
      if (t == null) return;
      {
        using (prof.CreateSample())
        {
          if (t.CheckAccess())
          {
            action(MediaLibrary, arg);
          }
          else
          {
            t.Invoke(priority, new Action(() => action(MediaLibrary, arg)));
          }
        }
      }
    }

    public TResult Invoke<TResult>(Func<MediaLibrary, TResult> func, DispatcherPriority priority = DispatcherPriority.Normal)
    {
      if (func == null)
      {
        throw new ArgumentNullException("func");
      }

      var t = thread;
      // A closed adapter returns default(TResult) without calling func, so callers cannot tell
      // that from a real default result.
      if (t == null) return default(TResult);
      {
        using (prof.CreateSample())
        {
          if (t.CheckAccess())
          {
            return func(MediaLibrary);
          }
          else
          {
            return t.Invoke<TResult>(priority, new Func<TResult>(() => func(MediaLibrary)));
          }
        }
      }
    }

    public TResult Invoke<TArgument, TResult>(TArgument arg, Func<MediaLibrary, TArgument, TResult> func, DispatcherPriority priority = DispatcherPriority.Normal)
    {
      if (func == null)
      {
        throw new ArgumentNullException("func");
      }

      var t = thread;
      if (t == null) return default(TResult);
      {
        using (prof.CreateSample())
        {
          if (t.CheckAccess())
          {
            return func(MediaLibrary, arg);
          }
          else
          {
            return t.Invoke<TResult>(priority, new Func<TResult>(() => func(MediaLibrary, arg)));
          }
        }
      }
    }

    public TResult Invoke<TArgument1, TArgument2, TResult>(TArgument1 arg1, TArgument2 arg2, Func<MediaLibrary, TArgument1, TArgument2, TResult> func, DispatcherPriority priority = DispatcherPriority.Normal)
    {
      if (func == null)
      {
        throw new ArgumentNullException("func");
      }

      var t = thread;
      if (t == null) return default(TResult);
      {
        using (prof.CreateSample())
        {
          if (t.CheckAccess())
          {
            return func(MediaLibrary, arg1, arg2);
          }
          else
          {
            return t.Invoke<TResult>(priority, new Func<TResult>(() => func(MediaLibrary, arg1, arg2)));
          }
        }
      }
    }

    public DispatcherOperation BeginInvoke(Action<MediaLibrary> action)
    {
      if (action == null)
      {
        throw new ArgumentNullException("action");
      }

      var t = thread;
      if (t == null) return null;
      // Unlike Invoke, the MediaLibrary property is read here on the calling thread when the work
      // is queued, which may create the library first. The returned operation is null when the
      // adapter has no thread.
      return t.BeginInvoke(new DelegateProfiler<MediaLibrary>(action, MediaLibrary, beginInvokeProfilerArguments).Action);
    }

    public DispatcherOperation BeginInvoke<TArgument>(TArgument arg, Action<MediaLibrary, TArgument> action)
    {
      if (action == null)
      {
        throw new ArgumentNullException("action");
      }

      var t = thread;
      if (t == null) return null;
      return t.BeginInvoke(new DelegateProfiler<MediaLibrary, TArgument>(action, MediaLibrary, arg, beginInvokeProfilerArguments).Action);
    }

    public DispatcherOperation BeginInvoke(DispatcherPriority priority, Action<MediaLibrary> action)
    {
      if (action == null)
      {
        throw new ArgumentNullException("action");
      }

      var t = thread;
      if (t == null) return null;
      return t.BeginInvoke(priority, new DelegateProfiler<MediaLibrary>(action, MediaLibrary, beginInvokeProfilerArguments).Action);
    }

    public DispatcherOperation BeginInvoke<TArgument>(DispatcherPriority priority, TArgument arg, Action<MediaLibrary, TArgument> action)
    {
      if (action == null)
      {
        throw new ArgumentNullException("action");
      }

      var t = thread;
      if (t == null) return null;
      return t.BeginInvoke(priority, new DelegateProfiler<MediaLibrary, TArgument>(action, MediaLibrary, arg, beginInvokeProfilerArguments).Action);
    }

    public void WriteBackMetadata(MediaObjectId objectId, Uri fileUri, IPropertyContainer metadataContainer, DateTime fileModificationTime, GmdpStoreOptions options)
    {
      // Runs synchronously on the dispatcher, so the metadata store, the row update and the saves
      // finish before this method returns.
      Invoke(delegate(MediaLibrary library)
      {
        long changedIndex = this.GlobalMetadataProvider.StoreMetadata(objectId, metadataContainer, fileModificationTime.ToUniversalTime(), options);
        // A change index of -1 skips all local bookkeeping. Any other value is recorded below as
        // caused by this library.
        if (changedIndex != -1)
        {
          var name = Helper.LibraryPathHelper.GetFileNamePart(fileUri);
          var ext  = Helper.LibraryPathHelper.GetExtensionPart(fileUri);

          // The file row is matched by the folder id from objectId plus the name and extension
          // split from the URI. With no match, nothing is recorded locally.
          var file = (from file2 in library.Entities.File
                      from folder in library.Entities.Folder
                      where file2.FKFolder == folder.PKFolder &&
                            folder.MediaObjectFolderId == objectId.FolderId && 
                            file2.FileName  == name && 
                            file2.Extension == ext
                      select file2).FirstOrDefault();

          if(file == null) return;

          var fileInfo = new FileInfo(fileUri.LocalPath);
          // The size is read again from disk because writing the metadata back can change the
          // file's length.
          file.FileSize = fileInfo.Length;

          //We tell the set collector to mark this property set as caused by myself.
          library.AddToGmdsChangeIndexSetsCausedByMe(new[] { changedIndex });
          
          // The change indexes are saved before the library's own Save.
          library.SaveChangeIndexes();
          library.Save(true);
        }
      }, DispatcherPriority.Normal);
    }

    public void DeleteMetadataProperties(MediaObjectId objectId, Uri fileUri, IEnumerable<IPropertyKey> properties, DateTime fileModificationTime)
    {
      Invoke(delegate(MediaLibrary library)
      {
        // Same flow as WriteBackMetadata, but the modification time is passed as given and the
        // store options are fixed to fire all events and force a save.
        long changedIndex = this.GlobalMetadataProvider.DeleteMetadataProperties(objectId, properties, fileModificationTime, GmdpStoreOptions.FireAllEvents | GmdpStoreOptions.ForceSave);
        if (changedIndex != -1)
        {
          var name = Helper.LibraryPathHelper.GetFileNamePart(fileUri);
          var ext  = Helper.LibraryPathHelper.GetExtensionPart(fileUri);

          var file = (from file2 in library.Entities.File
                      from folder in library.Entities.Folder
                      where file2.FKFolder == folder.PKFolder &&
                            folder.MediaObjectFolderId == objectId.FolderId &&
                            file2.FileName  == name &&
                            file2.Extension == ext
                      select file2).FirstOrDefault();

          if (file == null) return;

          var fileInfo = new FileInfo(fileUri.LocalPath);
          file.FileSize = fileInfo.Length;

          //We tell the set collector to mark this property set as caused by myself.
          library.AddToGmdsChangeIndexSetsCausedByMe(new[] { changedIndex });

          library.SaveChangeIndexes();
          library.Save(true);
        }
      }, DispatcherPriority.Normal);
    }
  }
}
