/*
 * Collects file changes that arrive in bursts and passes them on as one batch, either at once on
 * request or from a timer. ReportChanges merges incoming sets into four pending sets and keeps the
 * latest report action and update time. The timer first fires after 5 seconds and then every
 * second, and it asks the library adapter to flush at most once every 5 seconds. A flush copies
 * and clears the pending sets, then hands the copies to a Modifications object along with the last
 * stored action and time.
 */
namespace Ellemex.Framework.MediaLibrary
{
    using System;
    using System.Linq;
    using System.Threading;
    using System.Collections.Generic;
    using System.Windows.Threading;
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class FileChangeCompressor
    {
        private LibraryAdapter libraryAdapter;
        /// <summary>
        /// Time of the last flush request from the timer; it stays MinValue until then, so the
        /// first tick always requests one.
        /// </summary>
        private DateTime timeStamp;

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields")]
        private Timer timer;

        /// <summary>
        /// Only the most recent action and update time are kept; each ReportChanges call overwrites
        /// those left by earlier calls still waiting to be flushed.
        /// </summary>
        private Action<Modifications<File>, DateTime> reportActionWithTime;
        private DateTime lastUpdateOfMediaLibrary;

        /// <summary>
        /// Null until CreateInstance runs; each call replaces it with a new compressor that starts
        /// its own timer.
        /// </summary>
        private static FileChangeCompressor instance;

        private HashSet<File> Added = new HashSet<File>();
        private HashSet<File> Modified = new HashSet<File>();
        private HashSet<File> Deleted = new HashSet<File>();
        private HashSet<EntityWithModifications<File>> ModifiedWModifications = new HashSet<EntityWithModifications<File>>();

        public FileChangeCompressor(LibraryAdapter libraryAdapter)
        {
            this.libraryAdapter = libraryAdapter;
            // ReportIfNeeded throttles these one-second ticks so that a flush is requested at most
            // once every 5 seconds.
            timer = new Timer(ReportIfNeeded, null, 5000, 1000);
        }

        public static FileChangeCompressor Instance
        {
            get
            {
                return instance;
            }
        }

        public static void CreateInstance(LibraryAdapter libraryAdapter)
        {
            instance = new FileChangeCompressor(libraryAdapter);
        }

        public void ReportChanges(HashSet<File> added, HashSet<File> modified, HashSet<File> deleted,
            HashSet<EntityWithModifications<File>> modifiedWModifications, bool reportImmediately, Action<Modifications<File>, DateTime> reportAction, DateTime lastUpdate)
        {
            // Union stores each file once, so a file reported in several calls before a flush is
            // passed on a single time.
            this.Added.UnionWith(added);
            this.Modified.UnionWith(modified);
            this.Deleted.UnionWith(deleted);
            this.ModifiedWModifications.UnionWith(modifiedWModifications);
            this.reportActionWithTime = reportAction;
            this.lastUpdateOfMediaLibrary = lastUpdate;
            if (reportImmediately)
            {
                this.ReportChanges();
            }
        }

        private void ReportChanges()
        {
            // When all four sets are empty nothing is reported, so a tick with no changes does no
            // work.
            if (this.Added.Any() || this.Modified.Any() || this.Deleted.Any() || this.ModifiedWModifications.Any())
            {
                // Each set is copied and then cleared, so changes added after this point go into
                // the pending sets for the next batch.
                HashSet<File> tempAdded = new HashSet<File>();
                tempAdded.UnionWith(this.Added);
                this.Added.Clear();

                HashSet<File> tempModified = new HashSet<File>();
                tempModified.UnionWith(this.Modified);
                this.Modified.Clear();

                HashSet<File> tempDeleted = new HashSet<File>();
                tempDeleted.UnionWith(this.Deleted);
                this.Deleted.Clear();

                HashSet<EntityWithModifications<File>> tempModifiedWModifications = new HashSet<EntityWithModifications<File>>();
                tempModifiedWModifications.UnionWith(this.ModifiedWModifications);
                this.ModifiedWModifications.Clear();

                Modifications<File> modifications = new Modifications<File>(new HashSet<File>(tempAdded), tempModified, tempDeleted, tempModifiedWModifications, this.reportActionWithTime);
                modifications.ReportChanges(this.lastUpdateOfMediaLibrary);
            }
        }

        private void ReportIfNeeded(object state)
        {
            DateTime now = DateTime.Now;

            // Example with ticks at 5 s, 6 s and so on: the 5 s tick requests a flush, the ticks
            // up to 10 s are skipped because exactly 5 s is not more than 5 s, and the next
            // request comes at 11 s.
            if (libraryAdapter != null && (timeStamp == DateTime.MinValue || now - timeStamp > TimeSpan.FromMilliseconds(5000)))
            {
                timeStamp = now;
                // The flush goes through the adapter's Invoke at normal dispatcher priority; the
                // MediaLibrary argument is ignored.
                libraryAdapter.Invoke(delegate(MediaLibrary mediaLibrary) { ReportChanges(); }, DispatcherPriority.Normal);
            }
        }
    }
}
