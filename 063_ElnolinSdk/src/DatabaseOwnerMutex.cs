/*
 * Decides which process owns the database through named system mutexes, and relays cross-process
 * signals through numbered named auto-reset events. A master process tries once to create and hold
 * the MasterName mutex. A slave polls every 500 ms on a dispatcher timer: while the master mutex
 * exists it gives up any ownership, otherwise it tries to hold the SlaveName mutex. A slave that
 * does not own claims one slot out of 0–99 for each event name, and SetSignal sets every slot that
 * already exists. Timer ticks raise DatabaseUpgraded, FolderDeleted and FolderDeleting when their
 * slot was set. A single static instance is kept until DestroyInstance disposes it.
 */
using Ellemex.Library.Diagnostics;

using System;
using System.Windows.Threading;
using System.Threading;
using System.Globalization;

namespace Elnolin.Sdk
{
    public sealed class DatabaseOwnerMutex : IDisposable
    {
        /// <summary>
        /// System-wide names: the master process holds MasterName, and a slave that owns holds
        /// SlaveName.
        /// </summary>
        private const String MasterName = "MediaHomeScheduler";
        private const String SlaveName = "MediaBrowserScheduler";

        private DispatcherTimer timer;
        private Mutex ownerMutex;

        /// <summary>
        /// True exactly while this object holds one of the two named mutexes.
        /// </summary>
        public bool IsOwner
        {
            get { return (this.ownerMutex != null); }
        }

        public event EventHandler OwnerChanged;

        private const string DatabaseUpgradedEventName = "DatabaseUpgradedEvent";

        private EventWaitHandle databaseUpgradedEvent;

        public event EventHandler DatabaseUpgraded;

        private const string FolderDeletingEventName = "FolderDeletingEvent";

        private EventWaitHandle folderDeletingEvent;

        public event EventHandler FolderDeleting;

        private const string FolderDeletedEventName = "FolderDeletedEvent";

        private EventWaitHandle folderDeletedEvent;

        public event EventHandler FolderDeleted;

        /// <summary>
        /// The Create methods assign a new instance here; DestroyInstance disposes it and clears
        /// the field.
        /// </summary>
        private static DatabaseOwnerMutex instance;

        public static DatabaseOwnerMutex Instance
        {
            get
            {
                return DatabaseOwnerMutex.instance;
            }
        }

        public static void CreateMasterInstance()
        {
            DatabaseOwnerMutex.instance = new DatabaseOwnerMutex();
        }

        /// <summary>
        /// The handler is required because the constructor calls it at once, and it is called again
        /// on every ownership change.
        /// </summary>
        public static void CreateSlaveInstance(EventHandler ownerChangedAction)
        {
            DatabaseOwnerMutex.instance = new DatabaseOwnerMutex(ownerChangedAction);
        }

        public static void DestroyInstance()
        {
            if (DatabaseOwnerMutex.instance != null)
            {
                DatabaseOwnerMutex.instance.Dispose();
                DatabaseOwnerMutex.instance = null;
            }
        }

        private DatabaseOwnerMutex()
        {
            // master defines the owner mutex once

            bool first = false;
            // Requests initial ownership. If the name already existed, the mutex is not held, so the
            // handle is released again and IsOwner stays false.
            this.ownerMutex = new Mutex(true, DatabaseOwnerMutex.MasterName, out first);
            if (!first)
            {
                this.ownerMutex.Dispose();
                this.ownerMutex = null;
            }
        }

        private DatabaseOwnerMutex(EventHandler ownerChangedAction)
        {
            if (ownerChangedAction == null)
            {
                throw new ArgumentNullException("ownerChangedAction");
            }
            this.OwnerChanged += ownerChangedAction;

            // The DispatcherTimer ticks on the thread that created it, so that thread must run a
            // dispatcher loop for polling to happen.
            this.timer = new DispatcherTimer();
            this.timer.Tick += new EventHandler(timer_Tick);
            this.timer.Interval = TimeSpan.FromMilliseconds(500);
            this.timer.Start();

            // Check runs before the first notification, so the handler sees the real starting
            // ownership and a non-owner has its listening events created right away.
            this.Check();
            this.OnOwnerChanged();
        }

        public void SetDatabaseUpgraded()
        {
            this.SetSignal(DatabaseUpgradedEventName);
        }

        public void SetFolderDeleting()
        {
            this.SetSignal(FolderDeletingEventName);
        }

        public void SetFolderDeleted()
        {
            this.SetSignal(FolderDeletedEventName);
        }

        /// <summary>
        /// Walks slots 0–99 of one name. A slot a listener already created exists, so result is
        /// false and Set wakes it; for example, a slave listening on "FolderDeletedEvent0" gets
        /// signalled. A slot with no listener is created fresh here and disposed without being set.
        /// </summary>
        private void SetSignal(String eventName)
        {
            bool result;

            for (int i = 0; i < 100; i++)
            {
                using (EventWaitHandle waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, eventName + i.ToString(CultureInfo.CurrentCulture), out result))
                {
                    if (result == false)
                    {
                        waitHandle.Set();
                    }
                }
            }
        }

        /// <summary>
        /// WaitOne(0) polls without blocking, and on an auto-reset event it also clears the signal,
        /// so one Set raises the event at most once; the signal is consumed even when no handler is
        /// attached.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            var databaseUpgraded = this.DatabaseUpgraded;
            if ((this.databaseUpgradedEvent != null && this.databaseUpgradedEvent.WaitOne(0)) && databaseUpgraded != null)
            {
                databaseUpgraded(this, EventArgs.Empty);
            }

            var folderDeleted = this.FolderDeleted;
            if ((this.folderDeletedEvent != null && this.folderDeletedEvent.WaitOne(0)) && folderDeleted != null)
            {
                folderDeleted(this, EventArgs.Empty);
            }

            var folderDeleting = this.FolderDeleting;
            if ((this.folderDeletingEvent != null && this.folderDeletingEvent.WaitOne(0)) && folderDeleting != null)
            {
                folderDeleting(this, EventArgs.Empty);
            }

            bool changed = this.Check();
            if (changed)
            {
                this.OnOwnerChanged();
            }
        }

        /// <summary>
        /// Returns true only when ownership changed. If the master mutex exists, any held slave
        /// mutex is released. If it does not exist, the slave tries to become owner through
        /// SlaveName; for example, when the master exits, OpenExisting fails and a non-owning slave
        /// that creates SlaveName returns true.
        /// </summary>
        private bool Check()
        {
            Mutex masterMutex = null;
            try
            {
                // Throws WaitHandleCannotBeOpenedException when no process has the master mutex
                // open; that exception is caught and masterMutex stays null.
                masterMutex = Mutex.OpenExisting(DatabaseOwnerMutex.MasterName);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
            }

            if (masterMutex != null)
            {
                masterMutex.Dispose();

                if (this.ownerMutex != null)
                {
                    this.ownerMutex.Dispose();
                    this.ownerMutex = null;

                    return true;
                }

                return false;
            }

            if (this.ownerMutex == null)
            {
                // try to be the owner mutex
                bool first = false;
                this.ownerMutex = new Mutex(true, DatabaseOwnerMutex.SlaveName, out first);
                if (first)
                {
                    // yes we are the owner mutex now
                    return true;
                }
                else
                {
                    this.ownerMutex.Dispose();
                    this.ownerMutex = null;

                    // we are not the owner mutex
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Notifies subscribers first, then reshapes the listening events: an owner drops its
        /// upgrade and folder-deleted listeners, and a non-owner claims a slot for each of the
        /// three names.
        /// </summary>
        private void OnOwnerChanged()
        {
            this.OwnerChanged(this, EventArgs.Empty);

            if (this.ownerMutex != null)
            {
                if (this.databaseUpgradedEvent != null)
                {
                    this.databaseUpgradedEvent.Dispose();
                    this.databaseUpgradedEvent = null;
                }

                if (folderDeletedEvent != null)
                {
                    folderDeletedEvent.Dispose();
                    folderDeletedEvent = null;
                }
            }
            else
            {
                bool result = false;
                // Keeps the first slot whose name this call created; slots that already exist
                // belong to other processes, so they are released and the next index is tried. If
                // all 100 are taken, the field stays null and the timer ignores it.
                for (int i = 0; i < 100; i++)
                {
                    this.databaseUpgradedEvent = new EventWaitHandle(false, EventResetMode.AutoReset, DatabaseUpgradedEventName + i.ToString(CultureInfo.CurrentCulture), out result);
                    if (result)
                    {
                        break;
                    }
                    else
                    {
                        this.databaseUpgradedEvent.Dispose();
                        this.databaseUpgradedEvent = null;
                    }
                }

                for (int i = 0; i < 100; i++)
                {
                    this.folderDeletingEvent = new EventWaitHandle(false, EventResetMode.AutoReset, FolderDeletingEventName + i.ToString(CultureInfo.CurrentCulture), out result);
                    if (result)
                    {
                        break;
                    }
                    else
                    {
                        this.folderDeletingEvent.Dispose();
                        this.folderDeletingEvent = null;
                    }
                }

                for (int i = 0; i < 100; i++)
                {
                    this.folderDeletedEvent = new EventWaitHandle(false, EventResetMode.AutoReset, FolderDeletedEventName + i.ToString(CultureInfo.CurrentCulture), out result);
                    if (result)
                    {
                        break;
                    }
                    else
                    {
                        this.folderDeletedEvent.Dispose();
                        this.folderDeletedEvent = null;
                    }
                }
            }
        }

        /// <summary>
        /// Stops polling and closes every handle. Once no process holds a handle to a named mutex,
        /// the name disappears, so another process's Check can take ownership.
        /// </summary>
        public void Dispose()
        {
            if (this.timer != null)
            {
                this.timer.Stop();
            }

            if (this.ownerMutex != null)
            {
                this.ownerMutex.Dispose();
                this.ownerMutex = null;
            }

            if (this.databaseUpgradedEvent != null)
            {
                this.databaseUpgradedEvent.Dispose();
                this.databaseUpgradedEvent = null;
            }

            if (this.folderDeletingEvent != null)
            {
                this.folderDeletingEvent.Dispose();
                this.folderDeletingEvent = null;
            }

            if (this.folderDeletedEvent != null)
            {
                this.folderDeletedEvent.Dispose();
                this.folderDeletedEvent = null;
            }

            GC.SuppressFinalize(this);
        }
    }
}
