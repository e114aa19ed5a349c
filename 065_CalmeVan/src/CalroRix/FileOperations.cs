/*
 * Wraps file access with short retries. Open, Copy and Delete each make up to three attempts with
 * a 100 ms sleep between them, and trace every failure. WithReadLock instead polls for a read
 * stream until the Timeout window passes or the application exits, then runs the caller's action
 * while that stream stays open. The static constructor creates the shutdown event and hooks
 * Application.Exit so that it gets set. The temp-file helpers build GUID-named paths, and
 * CheckFolderReadWriteAccess uses them to probe a folder by creating a file and then deleting it.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Threading;

namespace CalroRix
{
    /// <summary>
    /// File helpers that retry briefly, because another process may still hold the file. The retry
    /// methods log failures; Copy rethrows the last one, the others do not.
    /// </summary>
    public static class FileOperations
    {
        /// <summary>
        /// The event is manual-reset, so once Exit sets it, it stays signalled and every later
        /// WaitOne in WithReadLock returns true at once.
        /// </summary>
        private static readonly EventWaitHandle terminating;

        static FileOperations()
        {
            terminating = new EventWaitHandle(false, EventResetMode.ManualReset);
            // Sets the default polling window for WithReadLock, which the Timeout property can
            // change for all callers.
            timeout = TimeSpan.FromSeconds(5);

            // When no WPF Application exists, Current is null and the event is never set, so
            // WithReadLock can then stop only on timeout or on an error.
            Application app = Application.Current;
            if (app != null)
            {
                // The Exit subscription is queued on the application's dispatcher and takes effect
                // only when that dispatcher runs the queued action.
                app.Dispatcher.BeginInvoke(new Action(() =>
                {
                    app.Exit += (sender, e) =>
                    {
                        terminating.Set();
                    };
                }));
            }
        }

        public static FileStream OpenRead(string fileName)
        {
            // Sharing Read | Delete lets other processes read the file, and also delete or rename
            // it, while this stream is open.
            return Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete);
        }

        public static FileStream Open(string fileName, FileMode mode, FileAccess access, FileShare share)
        {
            int retryTimes = 0;
            FileStream fsRet = null;

            while (true)
            {
                try
                {
                    fsRet = OpenFile(fileName, mode, access, share);
                }
                catch (Exception E)
                {
                    CalmeVan.MHStackTrace.Instance.Trace(E);
                    retryTimes++;
                    // Trace: attempt 1 fails and sleeps 100 ms, attempt 2 fails and sleeps 100 ms,
                    // attempt 3 fails and ends the loop. Open then returns null rather than
                    // throwing, so callers must check for null.
                    if (retryTimes >= 3)
                    {
                        fsRet = null;
                        break;
                    }
                    Thread.Sleep(100);
                    
                    continue;
                }

                break;
            }

            return fsRet;
        }

        private static FileStream OpenFile(string fileName, FileMode mode, FileAccess access, FileShare share)
        {
            return new FileStream(fileName, mode, access, share);
        }

        public static void Copy(string sourceFileName, string destFileName)
        {
            // With overwrite false, File.Copy throws when the destination already exists. That
            // error is retried like any other and rethrown after the third attempt.
            Copy(sourceFileName, destFileName, false);
        }

        /// <summary>
        /// Makes three attempts, then throws the last exception, so callers learn that the copy
        /// failed.
        /// </summary>
        public static void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            int retryTimes = 0;
            while (true)
            {
                try
                {
                    File.Copy(sourceFileName, destFileName, overwrite);
                }
                catch (Exception E)
                {
                    CalmeVan.MHStackTrace.Instance.Trace(E);
                    retryTimes++;
                    if (retryTimes >= 3)
                    {
                        // A bare throw rethrows the last exception with its original stack trace.
                        throw;
                    }
                    Thread.Sleep(100);
                    
                    continue;
                }

                break;
            }
            
        }

        /// <summary>
        /// Copies from source's current position until Read returns 0, in 4096-byte chunks. It does
        /// not retry, rewind or flush either stream.
        /// </summary>
        public static void Copy(Stream source, Stream destination)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (destination == null)
                throw new ArgumentNullException("destination");

            byte[] buffer = new byte[4096];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// Unlike Copy, this gives up silently after three attempts.
        /// </summary>
        public static void Delete(string path)
        {
            int retryTimes = 0;

            while (true)
            {
                try
                {
                    // File.Delete does not throw for a file that does not exist, so a missing file
                    // counts as success on the first attempt.
                    File.Delete(path);
                }
                catch (Exception E)
                {
                    CalmeVan.MHStackTrace.Instance.Trace(E);
                    retryTimes++;
                    if (retryTimes >= 3)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                    
                    continue;
                }

                break;
            }

        }

        public static bool Exists(string path)
        {
            return File.Exists(path);
        }


        /// <summary>
        /// Counts a file as read-only when either the ReadOnly or the System attribute is set. Any
        /// error reading the attributes, such as a missing file, is traced and yields false.
        /// </summary>
        private static bool IsLocalFileReadOnly(string fileName)
        {
            try
            {
                FileAttributes readOnlyAttributes = FileAttributes.ReadOnly | FileAttributes.System;
                FileAttributes attributes = File.GetAttributes(fileName);
                return ((attributes & readOnlyAttributes) != 0);
            }
            catch (Exception E)
            {
                CalmeVan.MHStackTrace.Instance.Trace(E);
            }
            return false;
        }

        public static TimeSpan Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }
        private static TimeSpan timeout;

        /// <summary>
        /// Returns true only when the stream opened and the action ran. An exception from the
        /// action propagates after the finally block closes the stream.
        /// </summary>
        public static bool WithReadLock(FileInfo fileInfo, Action action)
        {
            if (fileInfo == null)
                throw new ArgumentNullException("fileInfo");
            if (action == null)
                throw new ArgumentNullException("action");

            Stream stream = null;
            try
            {
                // The deadline is fixed once, before the first attempt, so retries never extend
                // it.
                DateTime after = DateTime.Now + Timeout;
                bool retry = true;
                while (retry)
                {
                    try
                    {
                        stream = fileInfo.OpenRead();
                        retry = false;
                    }
                    catch (IOException e)
                    {
                        // Only an exception of exactly type IOException is retried, such as a
                        // sharing violation. Subclasses such as FileNotFoundException or
                        // DirectoryNotFoundException return false at once.
                        if (e.GetType().IsSubclassOf(typeof(IOException)))
                            return false;

                        if (DateTime.Now > after)
                            return false;
                        // WaitOne(100) also serves as the pause between attempts. It returns true
                        // as soon as the exit event is signalled, which ends the wait early.
                        if (terminating.WaitOne(100))
                        {
                            return false;
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                        return false;
                    }
                }

                // FileInfo.OpenRead shares only Read, so writers are blocked for as long as the
                // action runs.
                action();

                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }

        public static bool IsDriveReady(string path)
        {
            try
            {
                // DriveInfo throws ArgumentException for a name it cannot map to a drive,
                // including UNC paths. ArgumentNullException derives from it, so a null path also
                // returns false.
                DriveInfo dif = new DriveInfo(path);

                return dif.IsReady;
            }
            catch (ArgumentException) 
            { 
            
            }
            return false;
        }

        public static string CreateTempFilePath(string folder, string prefix, string extension)
        {
            // Example: folder "C:\t", prefix "mh" and extension "tmp" give C:\t\mh_<guid>.tmp. The
            // extension is expected without its leading dot.
            return Path.Combine(folder, prefix + "_" + Guid.NewGuid().ToString() + "." + extension);
        }

        public static string CreateUniqueTempFile(string folder, string prefix, string extension)
        {
            try
            {
                string tmpfile = CreateTempFilePath(folder, prefix, extension);
                // CreateNew throws if the path already exists, so success means this call created
                // the file. The empty file stays on disk after the stream closes.
                using (FileStream fsTmp = File.Open(tmpfile, FileMode.CreateNew, FileAccess.ReadWrite))
                {
                    return tmpfile;
                }
            }
            catch (Exception E)
            {
                CalmeVan.MHStackTrace.Instance.Trace(E);
                // Failure is reported as String.Empty rather than null or an exception.
                return String.Empty;
            }
        }

        public static bool CheckFolderReadWriteAccess(string folder)
        {
            try
            {
                string tmpfile = CreateUniqueTempFile(folder, "mh", "tmp");
                if (string.IsNullOrWhiteSpace(tmpfile))
                {
                    return false;
                }
                // If this delete throws, the method returns false even though the probe file was
                // created and may be left behind.
                File.Delete(tmpfile);
                return true;
            }
            catch (Exception E)
            {
                CalmeVan.MHStackTrace.Instance.Trace(E);
                return false;
            }
        }
    }
}
