/*
 * Downloads and/or unpacks a compressed disk image on a worker thread, then closes itself with a
 * code in Error: 0 for success or a stop, 1 for an unpacking failure, 3 when no .img is found, and
 * 4 for a download failure. Download uses a HEAD request to get the final URL and size. It then
 * reuses a complete copy under Downloads\USBCopy_IMG or resumes a partial one from a position
 * saved in the settings. Extract writes the image into a fresh TEMP\USBCopy_IMG folder and
 * publishes its path in ImageFilePath.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace NorveBex.View
{
    /// <summary>
    /// UXProgressDialog.xaml 的交互逻辑
    /// </summary>
    public partial class UXProgressDialog : Window
    {
        /// <summary>
        /// Download writes TotalSize and MemoryRequirement into this object after the HEAD request.
        /// </summary>
        public ViewModel.ConfigViewModel Config { get; set; }
        
        /// <summary>
        /// Set only when an image was fully written without a stop.
        /// </summary>
        public string ImageFilePath { get; set; }

        public int Error { get; set; }

        private string path;

        /// <summary>
        /// The expected total in bytes; Download replaces it with the Content-Length from the HEAD
        /// response.
        /// </summary>
        private long size;

        private string target;

        private string downloadPath;

        /// <summary>
        /// True only while a queued progress callback runs on the UI thread; CopyStream queues no
        /// new callback during that time.
        /// </summary>
        private bool update;

        /// <summary>
        /// Indexed by the whole power of 1024 that CopyStream computes for a byte count.
        /// </summary>
        private static Dictionary<int, string> units = new Dictionary<int, string>
        {
            { 0, "Byte" },
            { 1, "KB" },
            { 2, "MB" },
            { 3, "GB" },
            { 4, "TB" }
        };

        /// <summary>
        /// Holds the request in flight, or null, so that self_Closed can abort it and unblock the
        /// worker.
        /// </summary>
        private HttpWebRequest request;

        private bool stopped;

        private Thread thread;

        public UXProgressDialog(string path, long size, Boolean download)
        {
            this.InitializeComponent();
            this.path = path;
            this.size = size;
            this.Loaded += this.self_Loaded;
            this.Closed += this.self_Closed;
            this.target = System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("TEMP"), "USBCopy_IMG");
            if (Directory.Exists(this.target))
            {
                Directory.Delete(this.target, true);
            }
            Directory.CreateDirectory(this.target);
            // Unlike the TEMP folder, this folder is kept between runs so that finished or partial
            // downloads can be reused.
            this.downloadPath = System.IO.Path.Combine(System.IO.Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"), "USBCopy_IMG");
            if (!Directory.Exists(this.downloadPath))
            {
                Directory.CreateDirectory(this.downloadPath);
            }
            this.thread = download ? new Thread(this.Download) : new Thread(this.Extract);
            this.thread.Start();
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void self_Closed(object sender, EventArgs e)
        {
            // The order matters: stopped makes the copy loops exit, Abort releases a worker
            // blocked on the network, and only then does Join wait for the thread.
            this.stopped = true;
            if (this.request != null)
            {
                this.request.Abort();
                this.request = null;
            }
             this.thread.Join();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Download()
        {
            // Sets the allowed protocols for every later HttpWebRequest in the process, before the
            // first request here is made.
            System.Net.ServicePointManager.SecurityProtocol =
               (((System.Net.SecurityProtocolType.Ssl3 |
               System.Net.SecurityProtocolType.Tls)
               | System.Net.SecurityProtocolType.Tls11)
               | System.Net.SecurityProtocolType.Tls12);
            try
            {
                this.request = (HttpWebRequest)HttpWebRequest.Create(this.path);
                // HEAD fetches only headers. ResponseUri gives the address after any redirects,
                // and Content-Length gives the size used for progress and for the completeness
                // check.
                this.request.Method = "HEAD";
                var response = this.request.GetResponse();
                this.path = response.ResponseUri.AbsoluteUri;
                var responseHeaders = response.Headers;
                this.size = long.Parse(responseHeaders["Content-Length"]);
                Config.TotalSize = this.size;
                // The size in MiB with two decimals; for example, 1073741824 bytes gives
                // "1024.00".
                Config.MemoryRequirement = ((double)this.size / (1024 * 1024)).ToString("F2");
                this.request = null;
            }
            catch (Exception exception)
            {
                // A failure after the dialog was closed is reported as 0 rather than as a download
                // error.
                if (this.stopped)
                {
                    this.Finish(0);
                }
                else
                {
                    this.Finish(4);
                }
                return;
            }
            String downloadingPath = null;
            Int64 downloadingPosition = 0;
            // Invoke rather than BeginInvoke: the resource lookup and the settings reads run on
            // the UI thread and must finish before the worker uses their values.
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.caption.Text = (string)this.FindResource("IDS_DOWNLOAD_CAPTION");
                downloadingPath = Properties.Settings.Default.DownloadingPath;
                downloadingPosition = Properties.Settings.Default.DownloadingPosition;
            }));
            try
            {
                var image = System.IO.Path.Combine(this.downloadPath, System.IO.Path.GetFileName(this.path));
                FileInfo imageFile = new FileInfo(image);
                // A file already at least as long as the reported size is taken as complete and is
                // not downloaded again.
                if (imageFile.Exists && imageFile.Length >= this.size)
                {
                    this.path = image;
                }
                else
                {
                    this.request = (HttpWebRequest)HttpWebRequest.Create(this.path);
                    // Resumes only when this same file was the one being downloaded and its length
                    // has reached the saved position; AddRange requests bytes from that offset on.
                    // Otherwise any stale file is deleted and the download starts from 0.
                    if (image == downloadingPath && imageFile.Exists && imageFile.Length >= downloadingPosition)
                    {
                        this.request.AddRange(downloadingPosition);
                    }
                    else
                    {
                        if (imageFile.Exists)
                        {
                            imageFile.Delete();
                        }
                        downloadingPosition = 0;
                    }
                    using (var source = this.request.GetResponse().GetResponseStream())
                    {
                        using (var target = System.IO.File.Open(image, FileMode.OpenOrCreate))
                        {
                            // Writing starts at the resume offset, overwriting any later bytes
                            // left from the earlier attempt.
                            target.Seek(downloadingPosition, System.IO.SeekOrigin.Begin);
                            // Passing the file name and size turns on progress display and resume
                            // bookkeeping in CopyStream.
                            this.CopyStream(source, target, image, downloadingPosition, this.size);
                            this.request = null;
                            if (!this.stopped)
                            {
                                this.path = image;
                            }
                            else
                            {
                                this.Finish(0);
                                return;
                            }
                        }
                    }
                }
                // A reused or finished download goes straight on to unpacking on this same thread.
                this.Extract();
            }
            catch (Exception exception)
            {
                if (this.stopped)
                {
                    this.Finish(0);
                }
                else
                {
                    this.Finish(4);
                }
            }
        }

        /// <summary>
        /// Only the first non-directory entry with an .img extension is copied out, under a fixed
        /// file name, and the search ends there. An archive without such an entry finishes with 3.
        /// </summary>
        private void Extract()
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.progressBar.IsIndeterminate = true;
                this.caption.Text = (string)this.FindResource("IDS_UNZIP_CAPTION");
            }));
            var archiveEncoding = new SharpCompress.Common.ArchiveEncoding();
            archiveEncoding.Default = System.Text.Encoding.GetEncoding("utf-8");
            try
            {
                var archive = SharpCompress.Archives.ArchiveFactory.Open(this.path);
                foreach(var entry in archive.Entries)
                {
                    if (!entry.IsDirectory)
                    {
                        var image = System.IO.Path.Combine(this.target, System.IO.Path.GetFileName(entry.Key));
                        if (".img".Equals(System.IO.Path.GetExtension(image), StringComparison.InvariantCultureIgnoreCase))
                        {
                            image = System.IO.Path.Combine(this.target, "RraspberryPi.img");
                            using (var source = entry.OpenEntryStream())
                            {
                                using (var target = System.IO.File.Create(image))
                                {
                                    this.CopyStream(source, target);
                                    // After a stop, the partly written image is not published, but
                                    // the dialog still closes with 0.
                                    if (!this.stopped)
                                    {
                                        this.ImageFilePath = image;
                                    }
                                    this.Finish(0);
                                    return;
                                }
                            }
                        }
                    }
                }
                this.Finish(3);
            }
            catch (Exception exception)
            {
                // On InvalidOperationException, the whole file is read again as a bare XZ stream.
                if (exception is InvalidOperationException)
                {
                    try
                    {
                        // The output name drops the input's last extension, so disk.img.xz becomes
                        // disk.img. Only an .img result counts, and that is checked after the full
                        // copy.
                        var image = System.IO.Path.Combine(this.target, System.IO.Path.GetFileNameWithoutExtension(this.path));
                        using (var source = new SharpCompress.Compressors.Xz.XZStream(System.IO.File.OpenRead(this.path)))
                        {
                            using (var target = System.IO.File.Create(image))
                            {
                                this.CopyStream(source, target);
                                if (".img".Equals(System.IO.Path.GetExtension(image), StringComparison.InvariantCultureIgnoreCase))
                                {
                                    if (!this.stopped)
                                    {
                                        this.ImageFilePath = image;
                                    }
                                    this.Finish(0);
                                }
                                else
                                {
                                    this.Finish(3);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        this.Finish(1);
                    }
                }
                else
                {
                    this.Finish(1);
                }
            }
        }

        private void Finish(int error)
        {
            this.Error = error;
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Close();
            }));
        }

        /// <summary>
        /// Copies in chunks of 1,024,000 bytes until the source ends, a stop is seen or, when size
        /// is positive, the running count reaches size. copyed starts at start, so a resumed
        /// download shows progress and saves positions for the whole file.
        /// </summary>
        private void CopyStream(System.IO.Stream source, System.IO.Stream target, string path = null, long start = 0, long size = 0)
        {
            var copyed = start;
            var buffer = new byte[1024 * 1000];
            while (!this.stopped)
            {
                int count = source.Read(buffer, 0, 1024 * 1000);
                if (count <= 0)
                {
                    break;
                }
                target.Write(buffer, 0, count);
                target.Flush();
                copyed += count;
                if (size > 0)
                {
                    if (copyed >= size)
                    {
                        break;
                    }
                    if (!this.update)
                    {
                        // The lambda reads copyed when it runs rather than when it is queued, so
                        // the saved position and the display can be ahead of the chunk that queued
                        // the callback.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.update = true;
                            Properties.Settings.Default.DownloadingPath = path;
                            Properties.Settings.Default.DownloadingPosition = copyed;
                            Properties.Settings.Default.Save();
                            // The percentage uses integer division: 536870912 of 1073741824 bytes
                            // gives 50.
                            this.progressBar.Value = copyed * 100 / size;
                            // Each unit is the whole power of 1024 below the count. 5242880 bytes
                            // gives a log of about 2.2, so unit 2, MB, shown as 5MB. A total of
                            // 1500000000 bytes gives 3 and shows as 1GB, because values are
                            // rounded down to whole units.
                            var unit = (int)System.Math.Log(copyed, 1024);
                            var totalSizeUnit = (int)System.Math.Log(size, 1024);
                            this.caption2.Text = 
                                copyed / (int)System.Math.Pow(1024d, unit)
                                    + units[unit] 
                                    + "/" 
                                    + size / (int)System.Math.Pow(1024d, totalSizeUnit) 
                                    + units[totalSizeUnit];
                            this.update = false;
                        }));
                    }
                }
            }
            if (size > 0 && copyed >= size)
            {
                // A completed copy clears the saved resume state, while an interrupted copy keeps
                // the last position that a progress callback saved.
                Properties.Settings.Default.DownloadingPath = null;
                Properties.Settings.Default.DownloadingPosition = 0;
                Properties.Settings.Default.Save();
            }
        }
    }
}
