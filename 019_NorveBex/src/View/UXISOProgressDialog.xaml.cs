/*
 * Extracts an ISO image into a fresh USBCopy_ISO folder under TEMP on a worker thread started by
 * the constructor, then closes itself and leaves the outcome in Error. It first tries the
 * ISOLibrary extractor, whose callback records that it ran and returns false to cancel once
 * stopped is set. If that extractor fails without ever calling back, the image is read with
 * DiscUtils' CDReader and copied recursively. Closing the window sets stopped and waits for the
 * worker, so every copy loop checks that flag.
 */
using ISOLibrary;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace NorveBex.View
{
    /// <summary>
    /// UXISOProgressDialog.xaml 的交互逻辑
    /// </summary>
    public partial class UXISOProgressDialog : Window
    {
        /// <summary>
        /// Stays 0 on success or when a stop cancels extraction, becomes 1 on failure, and becomes
        /// 10 when the button closes the dialog.
        /// </summary>
        public int Error { get; set; }

        private string path;

        private string target;

        private bool stopped;
        
        private Thread thread;

        private double copiedSize;

        public UXISOProgressDialog(string path)
        {
            this.InitializeComponent();
            this.path = path;
            this.Loaded += this.self_Loaded;
            this.Closed += this.self_Closed;
            var temp = System.Environment.GetEnvironmentVariable("TEMP");
            // This changes the current directory of the whole process, not just this dialog.
            System.Environment.CurrentDirectory = temp;
            this.target = System.IO.Path.Combine(temp, "USBCopy_ISO");
            // Any earlier extraction is deleted so the folder holds only this image's contents.
            if (Directory.Exists(this.target))
            {
                Directory.Delete(this.target, true);
            }
            Directory.CreateDirectory(this.target);
            this.thread = new Thread(this.Extract);
            this.thread.Start();
        }

        private void self_Loaded(object sender, RoutedEventArgs e)
        {
            this.progressBar.IsIndeterminate = true;
        }

        private void self_Closed(object sender, EventArgs e)
        {
            this.stopped = true;
            // Blocks the UI thread until the worker sees stopped and returns. The workers close
            // the window only through BeginInvoke, so they never wait on the UI thread themselves.
            this.thread.Join();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Finish(10);
        }

        private void Extract()
        {
            var archiveEncoding = new SharpCompress.Common.ArchiveEncoding();
            archiveEncoding.Default = System.Text.Encoding.GetEncoding("utf-8");
            try
            {
                var sourceFileInfo = new System.IO.FileInfo(this.path);
                var sourceSize = sourceFileInfo.Length;
                var startTime = System.DateTimeOffset.Now;
                var called = false;
                if (!EllemexISOLibrary.EllemexISO_Extract(this.path, this.target, delegate (short state, int size)
                {
                    called = true;
                    return !this.stopped;
                }))
                {
                    // A false result with the callback never invoked sends the file to DiscUtils
                    // instead. If the callback did run, the failure counts as error 1 unless a
                    // stop caused it.
                    if (!called)
                    {
                        using (var stream = new System.IO.FileStream(this.path, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                        {
                            var reader = new DiscUtils.Iso9660.CDReader(stream, true);
                            this.copiedSize = 0;
                            this.CopyFile(reader, "", this.target, startTime, reader.ClusterSize * reader.TotalClusters);
                        }
                    }
                    else if (!this.stopped)
                    {
                        this.Error = 1;
                    }
                }
                // Reached on success, on a stop and after setting error 1; only an exception goes
                // through Finish instead.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.Close();
                }));
            }
            catch (Exception exception)
            {
                this.Finish(1);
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
        /// Copies every file in sourcePath, then recurses into each subdirectory. Data moves in 1
        /// MiB chunks, each flushed after writing. It stops at the next chunk, file or directory
        /// once stopped is set, so a stop can leave the current file partly written.
        /// </summary>
        private void CopyFile(DiscUtils.Iso9660.CDReader reader, string sourcePath, string targetPath, DateTimeOffset startTime, double size)
        {
            foreach (var file in reader.GetFiles(sourcePath))
            {
                var outputPath = this.ResolveTargetPath(targetPath, file);
                if (outputPath == null)
                {
                    continue;
                }
                using (var inputStream = reader.OpenFile(file, FileMode.Open, FileAccess.Read))
                {
                    using (var outputStream = new FileStream(outputPath, FileMode.Create))
                    {
                        var buffer = new byte[1024 * 1024];
                        var count = 0;
                        do
                        {
                            count = inputStream.Read(buffer, 0, 1024 * 1024);
                            if (count > 0)
                            {
                                outputStream.Write(buffer, 0, count);
                                outputStream.Flush();
                            }
                            copiedSize += count;
                        }
                        while (count > 0 && !stopped);
                    }
                }
                if (stopped)
                {
                    break;
                }
            }
            foreach (var directory in reader.GetDirectories(sourcePath))
            {
                var outputDirectory = this.ResolveTargetPath(targetPath, directory);
                if (outputDirectory == null)
                {
                    continue;
                }
                Directory.CreateDirectory(outputDirectory);
                // targetPath stays the extraction root, and ResolveTargetPath appends the
                // directory path returned by GetDirectories to it whole.
                this.CopyFile(reader, directory, targetPath, startTime, size);
                if (stopped)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Joins the entry onto targetPath by plain concatenation and returns null when the result
        /// resolves outside targetPath; callers then skip that entry. With a root of C:\T, the
        /// entry \A\B.TXT gives C:\T\A\B.TXT and is kept, while \..\X resolves to C:\X and is
        /// rejected. The separator added to basePath stops a sibling such as C:\TX from passing the
        /// prefix test.
        /// </summary>
        private string ResolveTargetPath(string targetPath, string entryPath)
        {
            var basePath = System.IO.Path.GetFullPath(targetPath)
                .TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar)
                + System.IO.Path.DirectorySeparatorChar;
            var fullPath = System.IO.Path.GetFullPath(targetPath + entryPath);
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return fullPath;
        }
    }
}
