/*
 * Brings a OneDrive-backed library file onto the local disk as a chunked task and then marks the
 * file as available in the local library. ProcessChunk runs activeSubtask. The constructor selects
 * DownloadByOneDriveClient, which reads the local file to its end so that OneDrive supplies its
 * content, then clears FileAttributes and saves. A second chain starts at CreateStream and
 * continues through Download to UpdateDatabase: it streams the item through the Graph client into
 * a temp file, raises ProgressChanged, and copies the result over the local path. OnTaskStarted
 * and OnTaskCompleted switch IsOneDriveFileDownloading on and off, close the streams and delete
 * the temp file. Failures set Failed and clear activeSubtask.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

using Microsoft.Graph;

using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using Ellemex.Framework.SmmBasics;
using Ellemex.MediaLibrary;

namespace Ellemex.FileScannerLib
{
    /// <summary>
    /// Task to download files from OneDrive.
    /// </summary>
    public class OneDriveDownloadTask : Ellemex.Framework.SmmBasics.Task
    {
        /// <summary>
        /// Next step to run; null ends the task.
        /// </summary>
        private Action activeSubtask;

        /// <summary>Gets a value indicating whether this task was failed.</summary>
        public bool Failed { get; private set; }

        /// <summary>
        /// Gets or sets an aggregated user information.
        /// </summary>
        /// <remarks>
        /// It exists only for backward compatibility.
        /// </remarks>
        public object Tag { get; set; }

        /// <summary>
        /// Gets current processed <see cref="Ellemex.Framework.MediaLibrary.File"/>.
        /// </summary>
        public Ellemex.Framework.MediaLibrary.File File { get; private set; }   

        /// <summary>
        /// Gets the local path of the processed file.
        /// </summary>
        public string Path
        {
            // Filled from File.Uri.LocalPath by the first step that runs; null before then.
            get { return path; }
        }

        /// <summary>
        /// CTor
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public OneDriveDownloadTask([CanBeNull] Ellemex.Framework.MediaLibrary.File file)
            : base(Ellemex.Framework.SmmBasics.TaskPriority.Lower)
        {
            File = file;
            // The client-read path is the starting step.
            activeSubtask = DownloadByOneDriveClient;
        }

        /// <summary>
        /// Make one chunk of batch operation. It called base on <see cref="Ellemex.Framework.SmmBasics.TaskPriority"/> setting.
        /// </summary>
        /// <remarks>
        /// Every chunk must be finished. It possible to call <see cref="Ellemex.Framework.SmmBasics.Task.Abort()"/> directly from running operation (if thread is sleeping for example,
        /// or something like that. Do not check <see cref="Ellemex.Framework.SmmBasics.Task.IsAborted"/> inside this method. 
        /// </remarks>
        /// <returns>Return <value>true</value> if possibly some other chunk exists.</returns>
        protected override bool ProcessChunk()
        {
            if (this.activeSubtask != null)
            {
                this.activeSubtask();
                // Returns true after every step, even one that just cleared activeSubtask; the
                // following call then returns false.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Occurs on task started event.
        /// </summary>
        protected override void OnTaskStarted()
        {
            base.OnTaskStarted();

            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                // Flag is set through the local library's Invoke, at Normal dispatcher priority.
                this.File.IsOneDriveFileDownloading = true;
            },
            DispatcherPriority.Normal);
        }

        /// <summary>
        /// Occurs on task completed and disposed.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", 
            Justification = "To process unknown exceptions (because of 3)rd createee code call back to main thread")]
        protected override void OnTaskCompleted()
        {
            base.OnTaskCompleted();

            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
            {
                this.File.IsOneDriveFileDownloading = false;
            },
            DispatcherPriority.Normal);

            if (IsAborted)
            {
                // An aborted task is reported as failed.
                Failed = true;
            }

            // close all resources
            if (fileStream != null)
            {
                // The streams are opened only by CreateStream; DownloadByOneDriveClient disposes
                // its own stream.
                fileStream.Close();
            }

            if (oneDriveStream != null)
            {
                oneDriveStream.Close();
            }

            // remove temporary file
            string tempFile = System.IO.Path.GetTempPath() + "OneDrive\\temp";
            // The temp file path is the one CreateStream writes and UpdateDatabase copies; a
            // failed delete marks the task failed even after it has finished.
            try
            {
                if (System.IO.File.Exists(tempFile))
                {
                    System.IO.File.Delete(tempFile);
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(e.Message);
                Failed = true;
            }
        }
            
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "In future implementations it can be used.")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", 
            Justification = "To process unknown exceptions (because of 3)rd createe code call back to main thread")]
        private void CreateStream()
        {
            // choose - download by OneDrive library or explorer (downoad can be with errors)
            path = MediaLibraries.LocalLibrary.Invoke<string>(mediaLibrary => this.File.Uri.LocalPath, DispatcherPriority.Normal);
            // Files outside the OneDrive folder end the task without setting Failed.
            if (!path.StartsWith(OneDriveHelper.OneDriveFolder, StringComparison.OrdinalIgnoreCase))
            {
                activeSubtask = null;
                return;
            }

            // check free space
            DriveInfo drive = new DriveInfo(LibraryPathHelper.GetDriveNamePart(new Uri(OneDriveHelper.OneDriveFolder)));
            // Needs the file size plus 0x100000 bytes free; a 5,000,000-byte file needs at least
            // 6,048,576 free bytes on the OneDrive drive.
            if (drive.AvailableFreeSpace < File.FileSize + 0x100000 /* 1 mb */) // not enought
            {
                activeSubtask = null;
                Failed = true;
                return;
            }

            // create service client
            if (graphServiceClient == null)
            {
                string login = string.Empty; // auto detection
                // Passed by ref, so the helper can replace the empty login.
                graphServiceClient = OneDriveHelper.GetOneDriveClient(ref login, false);
            }
            
            // No client could be created, so the task fails.
            if (graphServiceClient == null)
            {
                activeSubtask = null;
                Failed = true;
                return;
            }

            try
            {
                // create temporary directory
                string dirName = System.IO.Path.GetTempPath() + "OneDrive";
                string fileName = dirName + "\\temp";
                // Every download uses the same fixed temp file, so any earlier copy is deleted
                // before writing.
                if (!Directory.Exists(dirName))
                {
                    Directory.CreateDirectory(dirName);
                }
                else if (System.IO.File.Exists(fileName)) // clear before load new file
                {
                    System.IO.File.Delete(fileName);
                }

                fileStream = new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.Write);

                // get stream

                string oneDrivePath = path.Replace(OneDriveHelper.OneDriveFolder, "").Replace("\\", "/");
                // Strips the OneDrive folder prefix and turns backslashes into slashes: with
                // folder C:\OneDrive, C:\OneDrive\Photos\a.jpg becomes /Photos/a.jpg.
                // ResponseHeadersRead returns the stream as soon as the headers arrive, so
                // Download reads the body piece by piece.
                Task<Stream> task = graphServiceClient.Drive.Root.ItemWithPath(oneDrivePath).Content.Request().GetAsync(CancellationToken.None, HttpCompletionOption.ResponseHeadersRead);
                // False only on abort, and then activeSubtask is left unchanged.
                if (!WaitTask(task))
                {
                    return;
                }

                oneDriveStream = task.Result;
                // Streaming begins on the next chunk.
                activeSubtask = Download;
            }
            catch (Exception e)
            {
                Trace.TraceError(e.Message);
                Failed = true;
                activeSubtask = null;
            }
        }
            
        private string path;
        private Stream oneDriveStream;
        private GraphServiceClient graphServiceClient;
        private Stream fileStream;
        /// <summary>
        /// Running byte total passed to ProgressChanged.
        /// </summary>
        private long downloadedSize;

        ///<summary>progress changed event.</summary>
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;
            
        private void Download()
        {
            // One read per call, so each chunk copies at most 10,240 bytes.
            byte[] buf = new byte[10 * 1024 /* 10 kb buffer */];
            try
            {
                Task<int> task = oneDriveStream.ReadAsync(buf, 0, 10 * 1024);
                if (!WaitTask(task))
                {
                    return;
                }

                if (task.Result <= 0)
                {
                    // A read of zero bytes marks the end of the stream, so the next step copies
                    // the file into place.
                    activeSubtask = UpdateDatabase;
                    return;
                }

                downloadedSize += task.Result;
                EventHandler<ProgressChangedEventArgs> progressEvent = ProgressChanged;
                if (progressEvent != null)
                {
                    // For example, after three full reads of a 50,000-byte file this reports
                    // 30,720 of 50,000.
                    progressEvent(this, new ProgressChangedEventArgs(downloadedSize, File.FileSize));
                }

                // Writes only the bytes actually read, which can be fewer than the buffer size.
                fileStream.Write(buf, 0, task.Result);
            }
            catch (IOException e)
            {
                // Only IOException is caught here; any other exception leaves ProcessChunk.
                Trace.TraceError(e.Message);
                Failed = true;
                activeSubtask = null;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", 
            Justification = "To process unknown exceptions (because of 3)rd createe code call back to main thread")]
        private void DownloadByOneDriveClient()
        {
            // read all - place OneDrive in execution
            path = MediaLibraries.LocalLibrary.Invoke<string>(mediaLibrary => this.File.Uri.LocalPath, DispatcherPriority.Normal);
            try
            {
                // This local stream hides the field of the same name, and the using block closes
                // it.
                using (FileStream fileStream = OpenFile())
                {
                    byte[] buf = new byte[1024];
                    // The first read starts before the loop; each pass waits for it, then starts
                    // the next read at the bottom.
                    Task<int> task = fileStream.ReadAsync(buf, 0, 1024);
                    while (!this.IsAborted)
                    {
                        if (!WaitTask(task))
                        {
                            // WaitTask fails only on abort, so continue goes back to the loop
                            // test, which then exits.
                            continue;
                        }

                        if (task.Result <= 0)
                        {
                            // change file state - file downloaded
                            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                                {
                                    // Reaching the end of the file counts as downloaded: the
                                    // attributes are cleared and saved.
                                    this.File.FileAttributes = 0;
                                    mediaLibrary.Save(true);
                                },
                                DispatcherPriority.Normal);
                            activeSubtask = null;
                            break;
                        }

                        task = fileStream.ReadAsync(buf, 0, 1024);
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceError(e.Message);
                // Any failure, including one thrown from OpenFile, marks the task failed and ends
                // it.
                Failed = true;
                activeSubtask = null;
            }
        }
        

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", 
            Justification = "To process unknown exceptions (because of 3)rd createe code call back to main thread")]
        private FileStream OpenFile()
        {
            FileStream fs = null;
            Exception threadException = null;
            // The open runs on a thread-pool thread while this thread polls every 200 ms, so an
            // abort stops the wait.
            ThreadPool.QueueUserWorkItem(
                state =>
                    {
                        try
                        {
                            fs = new FileStream(path, FileMode.Open);
                        }
                        catch (Exception e)
                        {
                            threadException = e;
                        }
                    });
            // Ends when the file is open, the open has failed, or the task is aborted; after an
            // abort fs can still be null.
            while (!IsAborted && (fs == null && threadException == null))
            {
                Thread.Sleep(200);
            }

            if (threadException != null)
            {
                // Rethrown here so that the caller's catch handles a failure from the worker
                // thread.
                throw threadException;
            }

            return fs;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", 
            Justification = "To process unknown exceptions (because of 3)rd createe code call back to main thread")]
        private void UpdateDatabase()
        {
            try
            {
                // copy temporary file
                string tempFileName = System.IO.Path.GetTempPath() + "OneDrive\\temp";
                // An existing file is deleted first because File.Copy without overwrite fails on
                // an existing target; otherwise the parent directory is created if it is missing.
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                else
                {
                    string dirName = System.IO.Path.GetDirectoryName(path);
                    if (!Directory.Exists(dirName))
                    {
                        Directory.CreateDirectory(dirName);
                    }
                }

                System.IO.File.Copy(tempFileName, path);
            }
            catch(Exception ex)
            {
                Trace.TraceError(ex.Message);
                // A failed copy ends the task without touching the library entry.
                Failed = true;
                activeSubtask = null;
                return;
            }
            
            MediaLibraries.LocalLibrary.Invoke(mediaLibrary =>
                {
                    // Cleared attributes mark the file as locally present, as in the client-read
                    // path.
                    this.File.FileAttributes = 0;
                    mediaLibrary.Save(true);
                },
                DispatcherPriority.Normal);
            activeSubtask = null;
        }   


        private bool WaitTask(System.Threading.Tasks.Task task)
        {
            while (!IsAborted)
            {
                // Waits in one-second slices, so an abort is noticed within about a second;
                // returns true as soon as the task finishes.
                if (task.Wait(1000))
                {
                    return true;
                }
            }

            // non success exit
            return false;
        }      
    }

    /// <summary>
    /// Event args for <see cref="OneDriveDownloadTask.ProgressChanged"/>.
    /// </summary>
    public class ProgressChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Downloaded size in bytes.
        /// </summary>
        public long DownloadedSize { get; private set; }

        /// <summary>
        /// Total size of downloaded file.
        /// </summary>
        public long TotalLength { get; private set; }

        /// <summary>
        /// CTor
        /// </summary>
        public ProgressChangedEventArgs(long downloadedSize, long totalLength)
        {
            DownloadedSize = downloadedSize;
            TotalLength = totalLength;
        }
    }
}
