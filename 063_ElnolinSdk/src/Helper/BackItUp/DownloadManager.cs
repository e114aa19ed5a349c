using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using Ellemex.Framework.SmmContracts.MediaLibrary;

namespace Elnolin.Sdk.Helper.BackItUp
{
    /// <summary>
    /// Downloads cloud files, one at a time, into the local folder of their media kind (or the
    /// temporary folder), and the media files of cloud folders with their subfolders. Calls wait in
    /// Queue and move to ExecutingCalls when started.
    /// </summary>
    public class DownloadManager : TransferManager
    {
        private const long ListChunkSize = 100;

        private readonly IDictionary<MediaKind, string> localDirectories = new Dictionary<MediaKind, string>();
        private readonly IDictionary<DownloadFileCall, int> callCategories = new Dictionary<DownloadFileCall, int>();
        private string temporaryDirectory;
        private bool hasFailedWithConnection;
        private bool hasFailedOtherwise;

        public DownloadManager(Dispatcher dispatcher) : base(dispatcher)
        {
        }

        public event EventHandler<FileDownloadedEventArgs> FileDownloaded;

        /// <summary>
        /// Asked with the file name when the target file exists; true overwrites it, false keeps
        /// both (the download gets a numbered name). When null, both are kept.
        /// </summary>
        public Func<string, bool> AskForOverwrite { get; set; }

        /// <summary>
        /// Told which folder a download goes to (temporary or not, the media kind, the folder).
        /// </summary>
        public Action<bool, MediaKind, string> TellDownloadDirectory { get; set; }

        /// <summary>
        /// Told the drive whose free space is less than the file to download; the file is skipped.
        /// </summary>
        public Action<string> TellDiskSpaceNotEnough { get; set; }

        /// <summary>
        /// False when the only failures of the last transfer came from a lost connection.
        /// </summary>
        public override bool IsNeedShowResultDialog
        {
            get { return hasFailedOtherwise || !hasFailedWithConnection; }
        }

        /// <summary>
        /// The base folders (downloads go into their Ellemex BackItUp subfolder).
        /// </summary>
        public void SetLocalDirectories(string imageDirectory, string videoDirectory, string musicDirectory, string temporaryDirectory)
        {
            localDirectories[MediaKind.Image] = imageDirectory + Resources.Strings.IDS_ELLEMEX_BACKITUP;
            localDirectories[MediaKind.Video] = videoDirectory + Resources.Strings.IDS_ELLEMEX_BACKITUP;
            localDirectories[MediaKind.Audio] = musicDirectory + Resources.Strings.IDS_ELLEMEX_BACKITUP;
            this.temporaryDirectory = temporaryDirectory + Resources.Strings.IDS_ELLEMEX_BACKITUP + "_temp";
        }

        /// <summary>
        /// Queues the files; <paramref name="category"/> is the album or playlist they join (-1:
        /// none).
        /// </summary>
        public void DownloadFiles(IEnumerable<File> files, int category, bool isDownloadToTemporary)
        {
            if (files == null)
            {
                throw new ArgumentNullException("files");
            }

            foreach (var file in files)
            {
                Enqueue(file, category, isDownloadToTemporary);
            }

            ExecuteCall();
        }

        /// <summary>
        /// Lists the folders and their subfolders and queues their files of the given kinds.
        /// </summary>
        public void DownloadDirectories(IEnumerable<Directory> directories, int category, bool isDownloadToTemporary, params MediaKind[] mediaKinds)
        {
            if (directories == null)
            {
                throw new ArgumentNullException("directories");
            }

            foreach (var directory in directories)
            {
                ListDirectory(directory.Id, 0, category, isDownloadToTemporary, mediaKinds);
            }
        }

        private static MediaKind GetMediaKind(File file)
        {
            var mimeType = file.MimeType ?? string.Empty;
            if (mimeType.StartsWith("image/", StringComparison.OrdinalIgnoreCase))
            {
                return MediaKind.Image;
            }

            if (mimeType.StartsWith("video/", StringComparison.OrdinalIgnoreCase))
            {
                return MediaKind.Video;
            }

            if (mimeType.StartsWith("audio/", StringComparison.OrdinalIgnoreCase))
            {
                return MediaKind.Audio;
            }

            return MediaKind.None;
        }

        private void ListDirectory(string parentId, long offset, int category, bool isDownloadToTemporary, MediaKind[] mediaKinds)
        {
            var listCall = new ListEntriesCall(parentId, offset, ListChunkSize);
            listCall.Callback = call => Dispatcher.BeginInvoke(new Action(() =>
            {
                var entries = ((ListEntriesCall)call).Entries;
                if (call.Result != CallResult.Ok || entries == null)
                {
                    return;
                }

                foreach (var entry in entries)
                {
                    var file = entry as File;
                    if (file != null)
                    {
                        if (mediaKinds == null || mediaKinds.Length == 0 || mediaKinds.Contains(GetMediaKind(file)))
                        {
                            Enqueue(file, category, isDownloadToTemporary);
                        }
                    }
                    else if (entry is Directory)
                    {
                        ListDirectory(entry.Id, 0, category, isDownloadToTemporary, mediaKinds);
                    }
                }

                // The listing comes in chunks; the next chunk is asked for until all are read.
                if (offset + entries.Count < ((ListEntriesCall)call).Total)
                {
                    ListDirectory(parentId, offset + entries.Count, category, isDownloadToTemporary, mediaKinds);
                }

                ExecuteCall();
            }));
            CallManager.Instance.QueueCall(listCall);
        }

        private void Enqueue(File file, int category, bool isDownloadToTemporary)
        {
            if (Queue.Union(ExecutingCalls).OfType<DownloadFileCall>().Any(call => call.File.Id == file.Id && !call.IsCanceled))
            {
                return;
            }

            if (ExecutingCalls.Count == 0 && Queue.Count == 0)
            {
                hasFailedWithConnection = false;
                hasFailedOtherwise = false;
                IsTransfering = true;
            }

            var mediaKind = GetMediaKind(file);
            string directory;
            if (isDownloadToTemporary || !localDirectories.TryGetValue(mediaKind, out directory))
            {
                directory = temporaryDirectory ?? Path.GetTempPath() + Resources.Strings.IDS_ELLEMEX_BACKITUP;
            }

            var downloadFileCall = new DownloadFileCall(file, directory, 0) { IsDownloadToTemporary = isDownloadToTemporary };
            downloadFileCall.Callback = CallBack;
            callCategories[downloadFileCall] = category;
            Queue.Enqueue(downloadFileCall);
        }

        private void ExecuteCall()
        {
            // At most one download runs at a time.
            while (ExecutingCalls.Count < 1 && Queue.Count > 0)
            {
                var call = (DownloadFileCall)Queue.Dequeue();
                if (call.IsCanceled)
                {
                    callCategories.Remove(call);
                    continue;
                }

                var directory = call.Directory;
                var tellDirectory = TellDownloadDirectory;
                if (tellDirectory != null)
                {
                    tellDirectory(call.IsDownloadToTemporary, GetMediaKind(call.File), directory);
                }

                if (!HasSpaceFor(call))
                {
                    callCategories.Remove(call);
                    continue;
                }

                var target = Path.Combine(directory, Path.GetFileName(call.File.Name ?? string.Empty));
                if (!call.IsDownloadToTemporary && System.IO.File.Exists(target))
                {
                    var ask = AskForOverwrite;
                    call.Overwrite = ask != null && ask(call.File.Name);
                }

                call.ProgressChanged += DownloadFileCall_ProgressChanged;
                ExecutingCalls.Add(call);
                CallManager.Instance.RequestCall(call, true);
            }

            if (ExecutingCalls.Count == 0 && Queue.Count == 0)
            {
                IsTransfering = false;
            }
        }

        /// <summary>
        /// Checks the free space of the target drive against the file size; tells the drive when
        /// it is too small.
        /// </summary>
        private bool HasSpaceFor(DownloadFileCall call)
        {
            try
            {
                var root = Path.GetPathRoot(call.Directory);
                if (string.IsNullOrEmpty(root))
                {
                    return true;
                }

                var drive = new DriveInfo(root);
                if (drive.IsReady && drive.AvailableFreeSpace < call.File.Size)
                {
                    var tell = TellDiskSpaceNotEnough;
                    if (tell != null)
                    {
                        tell(drive.Name);
                    }

                    return false;
                }
            }
            catch (ArgumentException)
            {
            }
            catch (IOException)
            {
            }

            return true;
        }

        private void CallBack(CloudCall call)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var downloadFileCall = call as DownloadFileCall;
                if (downloadFileCall != null && ExecutingCalls.Remove(call))
                {
                    downloadFileCall.ProgressChanged -= DownloadFileCall_ProgressChanged;
                    int category;
                    if (!callCategories.TryGetValue(downloadFileCall, out category))
                    {
                        category = -1;
                    }

                    callCategories.Remove(downloadFileCall);
                    ExecuteCall();
                    OnFileDownloaded(downloadFileCall, category);
                }
                else
                {
                    ExecuteCall();
                }
            }));
        }

        private void OnFileDownloaded(DownloadFileCall call, int category)
        {
            if (call.IsCanceled)
            {
                return;
            }

            var succeeded = call.Result == CallResult.Ok || call.Result == CallResult.Created;
            if (!succeeded)
            {
                if (call.Result == CallResult.NoConnection)
                {
                    hasFailedWithConnection = true;
                }
                else
                {
                    hasFailedOtherwise = true;
                }
            }

            var handler = FileDownloaded;
            if (handler != null)
            {
                handler(this, new FileDownloadedEventArgs(call.File, call.FilePath, category == -1 ? new int[0] : new[] { category }, call.IsDownloadToTemporary)
                {
                    Succeeded = succeeded,
                    IsOverwrite = call.Overwrite,
                    RemainedCount = Queue.Union(ExecutingCalls).OfType<DownloadFileCall>().Count(item => !item.IsCanceled),
                });
            }
        }

        private void DownloadFileCall_ProgressChanged(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                var call = ExecutingCalls.FirstOrDefault() as DownloadFileCall;
                if (call != null)
                {
                    OnProgressChanged(new ProgressChangedEventArgs(call.File, call.DownloadedSize, call.FileLength)
                    {
                        RemainedCount = Queue.Union(ExecutingCalls).OfType<DownloadFileCall>().Count(item => !item.IsCanceled),
                    });
                }
            }));
        }
    }
}
