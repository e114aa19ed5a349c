/*
 * Drives one connected Wi‑Fi device client. It sends JSON commands through AirBurnServer, parses
 * the device's JSON replies and data transfers, and mirrors the device's storages, media files and
 * thumbnails into the device media library. The constructor's timer sends "info", whose reply
 * triggers "detail_info", whose reply registers storages and drives. Browse then asks for file
 * lists per media kind; each list reply triggers chunked metadata requests, and metadata replies
 * feed ScanFiles, which queues library jobs. Counters shared by OnDataStart and OnDataTransferring
 * track when all replies are in and lead to FileScanCompleted, while the isCanceled flag set on a
 * scanner abort stops reply processing midway.
 */
namespace Elnolin.Sdk.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Security.Cryptography;
    using System.Windows.Threading;
    using Ellemex.Framework.MediaLibrary;
    using Ellemex.Framework.SmmContracts;
    using Ellemex.Library;
    using Ellemex.Library.Extensions;
    using Ellemex.MediaLibrary;
    using Ellemex.Framework.MediaLibrary.Helper;
    using File = Ellemex.Framework.MediaLibrary.File;

    /// <summary>
    /// One instance serves one client id. Every member that talks to the device looks the client up
    /// again through AirBurnServer.Instance.GetClient(clientId), so the instance holds no
    /// connection object of its own.
    /// </summary>
    public class AirBurnDevice
    {
        #region Fields

        /// <summary>
        /// Key passed to AirBurnServer.Instance.GetClient for every send, start and cancel. It is
        /// set once in the constructor.
        /// </summary>
        private uint clientId;

        /// <summary>
        /// Captured from the constructing thread. SendCommd, WriteFile and CancelTransfer route all
        /// client calls through it, so queued sends and the timer depend on that thread pumping its
        /// dispatcher.
        /// </summary>
        private Dispatcher dispatcher = null;
        /// <summary>
        /// One-shot timer: it ticks once after 500 ms to send the info command, and timer_Tick
        /// stops it. Disconnect also stops it.
        /// </summary>
        private DispatcherTimer timer = null;
        
        /// <summary>
        /// Translates the device's lowercased type names into the media kind strings used for
        /// FileItem.MediaKind and for library queries, e.g. "photo" gives "picture". Any other type
        /// makes the indexer throw KeyNotFoundException.
        /// </summary>
        private IDictionary<string, string> map = new Dictionary<string, string>()
        {
            { "photo", "picture" },
            { "audio", "music" },
            { "video", "video" }
        };
        
        private ISet<string> remainedMediaKinds = new HashSet<string>() { "music", "picture", "video" };

        // Counts data we have transfered from device.
        private int transferDataCount = 0;

        // Defines that we deal with data of type "metadata" by this size.
        private int chunkSize = 100;

        // Defines that this device supports media types(video, photo, audio)
        private int mediaTypes = 3;

        // Count how many files we saved.
        private int savedFilesCount = 0;

        // Count how many thumbnails we extracted by far.
        private int thumbnailExtractedCount = 0;

        // Indicates how many thumbnails we need to extract.
        private int totalThumbnailCount = 0;

        // Indicates whether we canceled the scan process.
        // If we get metadata async after this field changed to be true, we have to discard the metadata recived.
        private bool isCanceled = false;

        // Counts the media kinds for which the device reported no files.
        private int noFilesCount = 0;

        /// <summary>
        /// Media kind of the previous changed-file batch handled by ScanFiles with scan=false.
        /// Browse resets it to empty, and ScanFiles updates it only after using it, so each
        /// non-scan batch is reconciled against the kind recorded by the batch before.
        /// </summary>
        private string lastMediaKind;

        /// <summary>
        /// Filled from detail_info replies, skipping names already present. FileScanCompleted reads
        /// the first entry's name, and Disconnect marks each entry's drive disconnected.
        /// </summary>
        private IList<Storage> storages = new List<Storage>();

        /// <summary>
        /// Maps a device path requested by ReadFiles to the local path the file must be written to.
        /// OnDataStart consumes and removes the entry when that file transfer starts, and
        /// CancelTransfer can remove it earlier.
        /// </summary>
        private IDictionary<string, string> fileTransfers = new Dictionary<string, string>();

        /// <summary>
        /// Incoming transfers keyed by transfer id. OnDataStart adds them when the transfer reports
        /// success, and OnDataTransferring removes them once the last chunk is built; the cancel
        /// methods also remove them.
        /// </summary>
        private IDictionary<uint, DataTransfer> dataTransfersIn = new Dictionary<uint, DataTransfer>();

        /// <summary>
        /// Outgoing uploads keyed by the id returned from StartTransfer in WriteFile.
        /// OnInfoTransferring advances them and drops them on info type 1.
        /// </summary>
        private IDictionary<uint, DataTransfer> dataTransfesOut = new Dictionary<uint, DataTransfer>();
        
        /// <summary>
        /// Error text per target path, recorded from transfer_data replies whose result is "fail".
        /// Entries are never removed in this class.
        /// </summary>
        private IDictionary<string, string> dataTransferFailureReason = new Dictionary<string, string>();

        /// <summary>
        /// Device paths sent for deletion. The value is true while a path is pending and false once
        /// the device reports it could not delete it; a successful result removes the key.
        /// </summary>
        private IDictionary<string, bool> filesToDelete = new Dictionary<string, bool>();

        /// <summary>
        /// Files found by the current browse, keyed by local path (after PathFromApple for
        /// application id 1103). Browse clears it, and the metadata, thumbnail and deletion steps
        /// look paths up here.
        /// </summary>
        private IDictionary<string, FileItem> scanningfiles = new Dictionary<string, FileItem>();

        // key is prepend with the keyword "modified"
        private IDictionary<string, FileItem> modifiedFiles = new Dictionary<string, FileItem>();
        #endregion

        #region Public

        /// <summary>
        /// The Aborted event is static, so every instance sees aborts for all root folders; the
        /// handler filters them by its own DeviceUri.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public AirBurnDevice(uint clientId)
        {
            this.clientId = clientId;
            dispatcher = Dispatcher.CurrentDispatcher;
            timer = new DispatcherTimer();
            timer.Tick += timer_Tick;
            // 500 ms delay before the first and only info request.
            timer.Interval = TimeSpan.FromMilliseconds(500);
            timer.Start();
            WifiDeviceFileScannerTask.Aborted += WifiDeviceFileScannerTask_Aborted;
        }

        /// <summary>
        /// DeviceUri is rebuilt from this value on every read, so every drive name and prefix match
        /// depends on its current value.
        /// </summary>
        public string UniqueId { get; set; }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public string Version { get; private set; }
        
        /// <summary>
        /// Set from the info reply. The value 1103 switches on path conversion with PathToApple and
        /// PathFromApple, skips the audio browse and lowers mediaTypes to 2.
        /// </summary>
        public long ApplicationId { get; private set; }

        /// <summary>
        /// Set to true only by OnDataStart, when every browsed media kind started with an empty or
        /// failed browse transfer. Nothing here resets it.
        /// </summary>
        public bool IsPhotoForbidden { get; private set; }

        /// <summary>
        /// True from Browse until FileScanCompleted or Disconnect. Browse uses it to ignore repeat
        /// calls.
        /// </summary>
        public bool Browsing { get; private set; }

        public Uri DeviceUri
        { 
            get
            {
                return new Uri(@"wifi://" + UniqueId);
            }
        }

        /// <summary>
        /// This and the following collection properties return the live collections, not copies, so
        /// callers see and can change the same state the reply handlers update.
        /// </summary>
        public IList<Storage> Storages
        {
            get
            {
                return storages;
            }
        }

        public IDictionary<string, string> FileTransfers
        {
            get
            {
                return fileTransfers;
            }
        }

        public IDictionary<uint, DataTransfer> DataTransfersIn
        {
            get
            {
                return dataTransfersIn;
            }
        }

        public IDictionary<uint, DataTransfer> DataTransfersOut
        {
            get
            {
                return dataTransfesOut;
            }
        }

        public IDictionary<string, string> DataTransferFailureReason
        {
            get
            {
                return dataTransferFailureReason;
            }
        }

        public IDictionary<string, bool> FilesToDelete
        {
            get
            {
                return filesToDelete;
            }
        }

        /// <summary>
        /// Set only by Disconnect and never cleared.
        /// </summary>
        public bool Disconnected { get; private set; }

        #endregion

        /// <summary>
        /// Static, so subscribers receive completions from every device; the event args carry the
        /// DeviceUri to tell devices apart. Raised by Disconnect directly and by FileScanCompleted
        /// through the library queue.
        /// </summary>
        public static event EventHandler<WifiDeviceFileScannerEventArgs> FileScannerFinished;

        public static event EventHandler<WifiDeviceFileScannerEventArgs> ProcessedFileCountChanged;

        /// <summary>
        /// Raised by OnInfoTransferring with the upload's percentage and a flag that is true for
        /// finish type 2.
        /// </summary>
        public event EventHandler<TransferStateChangedEventArgs> TransferStateChanged;

        /// <summary>
        /// Reacts only to aborts whose root folder URI starts with this device's URI, compared
        /// case-insensitively. Cancel runs first, then isCanceled is set so late browse, metadata
        /// and thumbnail data are dropped.
        /// </summary>
        void WifiDeviceFileScannerTask_Aborted(object sender, WifiDeviceFileScannerEventArgs e)
        {
            if (e.RootFolder.AbsoluteUri.StartsWith(this.DeviceUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase))
            {
                Cancel();
                this.isCanceled = true;
            }
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // Checked because the tick body itself stops the timer. Both the JSON id and the send
            // id of the info command reuse chunkSize (100).
            if (this.timer.IsEnabled)
            {
                // Ask device for information
                IDictionary<string, object> jsObject = new Dictionary<string, object>();
                jsObject["cmd"] = "info";
                jsObject["id"] = this.chunkSize;
                jsObject["version"] = "3.0";
                SendCommd(chunkSize, jsObject);
                this.timer.Stop();
            }
        }

        /// <summary>
        /// Tears down the session. It cancels every transfer, stops the pending info request, ends
        /// browsing, tells scanner listeners this device is done, and queues a library update that
        /// flags each of this device's drives as disconnected before saving.
        /// </summary>
        public void Disconnect()
        {
            this.Disconnected = true;
            Cancel();
            this.timer.Stop();
            this.Browsing = false;

            if (FileScannerFinished != null)
            {
                FileScannerFinished(this, new WifiDeviceFileScannerEventArgs(this.DeviceUri));
            }

            MediaLibraries.DeviceLibrary.BeginInvoke((mediaLibrary) =>
            {
                foreach (Storage storage in this.storages)
                {
                    // Must match the name format used when the drive was inserted in the
                    // detail_info handler; otherwise no drive is found and its flag stays
                    // unchanged.
                    string driveName = this.DeviceUri + storage.Name + "/";
                    Ellemex.Framework.MediaLibrary.Drive drive = mediaLibrary.Entities.Drive.FirstOrDefault(d => d.DriveName == driveName);
                    if (drive != null)
                    {
                        drive.IsConnected = false;
                    }
                }

                mediaLibrary.Save(true);
            });
        }

        /// <summary>
        /// Only asks the device to disconnect. Local state is left as it is until Disconnect is
        /// called.
        /// </summary>
        public void Eject()
        {
            // Send eject file cmd
            IDictionary<string, object> jsObject = new Dictionary<string, object>();
            jsObject["cmd"] = "disconnect";
            jsObject["id"] = AirBurnConstIds.Disconnect;
            SendCommd(AirBurnConstIds.Disconnect, jsObject);
        }

        /// <summary>
        /// Starts a full scan by resetting all scan counters and the scanned-file map, then sending
        /// one browse command per media kind. The same dictionary is reused for each send. This
        /// works because SendCommd serializes it to text before returning, so changing "type"
        /// afterwards does not alter commands already queued.
        /// </summary>
        public void Browse()
        {
            // Just return if we are already work on browsing.
            if (this.Browsing)
            {
                return;
            }

            // Construct the command, start scanning.
            IDictionary<string, object> jsBrowse = new Dictionary<string, object>();
            jsBrowse["cmd"] = "browse";
            jsBrowse["id"] = AirBurnConstIds.Browse;

            IDictionary<string, object> browseFilter = new Dictionary<string, object>();
            jsBrowse["filter"] = browseFilter;
            // Every browse sends zero sizes and empty path lists as its filter values.
            browseFilter["max_size"] = 0;
            browseFilter["min_size"] = 0;
            browseFilter["except_path"] = new List<string>();
            browseFilter["include_path"] = new List<string>();

            // The counters must start at zero, because completion compares them for equality with
            // mediaTypes, scanningfiles.Count and totalThumbnailCount.
            this.transferDataCount = 0;
            this.savedFilesCount = 0;
            this.thumbnailExtractedCount = 0;
            this.totalThumbnailCount = 0;
            this.noFilesCount = 0;
            this.isCanceled = false;
            this.scanningfiles.Clear();
            this.lastMediaKind = string.Empty;

            this.Browsing = true;

            // Only when app is not loaded by iOS, we need to browse all media kinds.
            // Loaded by iOS, only metadata and transferID are provided currently.
            // Loaded by Android, all media kinds are provided.
            if (this.ApplicationId != 1103)
            {
                // audio first
                jsBrowse["type"] = "audio";
                SendCommd(AirBurnConstIds.Browse, jsBrowse);
            }

            // photo second
            jsBrowse["type"] = "photo";
            SendCommd(AirBurnConstIds.Browse, jsBrowse);

            // video last
            jsBrowse["type"] = "video";
            SendCommd(AirBurnConstIds.Browse, jsBrowse);
        }

        /// <summary>
        /// Requests metadata for one media type; the device answers with a "metadata" data transfer
        /// handled in OnDataTransferring. The paths are in the local form kept in scanningfiles and
        /// modifiedFiles, so for application id 1103 they are turned back into device URIs first.
        /// </summary>
        public void GetMetadata(string type, IEnumerable<string> paths)
        {
            Trace.TraceInformation("*****GetMetadata, count {0}", paths == null ? 0 : paths.Count());
            // Construct the command, start scanning.
            IDictionary<string, object> jsBrowse = new Dictionary<string, object>();
            jsBrowse["cmd"] = "metadata";
            jsBrowse["id"] = AirBurnConstIds.GetMetadata;
            jsBrowse["type"] = type;

            // Convert the scheme, host, extension and id items from path
            if (this.ApplicationId == 1103)
            {
                paths = paths.Select(path => PathToApple(path)).ToList();
            }
            jsBrowse["path"] = paths;
            SendCommd(AirBurnConstIds.GetMetadata, jsBrowse);
        }

        /// <summary>
        /// Asks the device for thumbnails of the given paths. Each one arrives as its own
        /// "thumbnail" data transfer: OnDataStart settles failed ones, and OnDataTransferring
        /// stores the images.
        /// </summary>
        public void GetThumbnails(string type, IEnumerable<string> paths)
        {
            Trace.TraceInformation("*****GetThumbnails, count {0}", paths == null ? 0 : paths.Count());

            IDictionary<string, object> jsGetThumbnails = new Dictionary<string, object>();
            jsGetThumbnails["cmd"] = "thumbnail_list";
            jsGetThumbnails["id"] = AirBurnConstIds.GetThumbnails;
            jsGetThumbnails["type"] = type;

            // Convert the scheme, host, extension and id items from path
            if (this.ApplicationId == 1103)
            {
                paths = paths.Select(path => PathToApple(path)).ToList();
            }

            jsGetThumbnails["path"] = paths;
            SendCommd(AirBurnConstIds.GetThumbnails, jsGetThumbnails);
        }

        /// <summary>
        /// Sends state 1 when special is true and 0 otherwise.
        /// </summary>
        public void BlockFileChanges(bool special)
        {
            Trace.TraceInformation("*****BlockFileChanges, state {0}", special);
            // Construct the command, block wifidirect's scan.
            IDictionary<string, object> jsObject = new Dictionary<string, object>();
            jsObject["cmd"] = "block_file_changes";
            jsObject["id"] = AirBurnConstIds.BlockFileChanges;
            jsObject["state"] = special ? 1 : 0;
            SendCommd(AirBurnConstIds.BlockFileChanges, jsObject);
        }

        /// <summary>
        /// Uploads a local file. The size is read from disk first and the transfer description is
        /// serialized to JSON. StartTransfer then runs on the dispatcher, and the returned id keys
        /// the DataTransfer that OnInfoTransferring later advances.
        /// </summary>
        public void WriteFile(string mimeType, string filePath, string name, DateTime modificationDate)
        {
            ulong fileSize = (ulong)new FileInfo(filePath).Length;

            // Send Transfer start command
            IDictionary<string, object> jsObject = new Dictionary<string, object>();
            jsObject["mime_type"] = mimeType;
            jsObject["path"] = "Ellemex MediaHome";
            jsObject["name"] = name;
            // Custom pattern with the current culture, so the ':' time separator and the calendar
            // follow that culture.
            jsObject["modification_date"] = modificationDate.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture);

            string transferInfo = string.Empty;
            using (StringWriter strWriter = new StringWriter(CultureInfo.CurrentCulture))
            {
                JsonHelper.SerializeJSObject(jsObject, strWriter);
                transferInfo = strWriter.ToString();
            }

            uint transferId = 0;

            // Invoke waits for the dispatcher to run the call, which is why transferId is already
            // filled when the next lines read it.
            this.dispatcher.Invoke(() =>
            {
                transferId = AirBurnServer.Instance.GetClient(clientId).StartTransfer(filePath, transferInfo);
            });

            DataTransfer dataTransfer = new DataTransfer(name, fileSize) { Path = filePath, ContentType = mimeType };
            this.dataTransfesOut[transferId] = dataTransfer;
        }

        /// <summary>
        /// Requests file contents. The keys of paths are device paths (converted for application id
        /// 1103), and the values are the local destinations. The pairs are added to fileTransfers
        /// before the command is queued so that OnDataStart finds them. Dictionary.Add throws
        /// ArgumentException for a path that is already pending.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public void ReadFiles(string type, IDictionary<string, string> paths)
        {
            IDictionary<string, object> jsReadFile = new Dictionary<string, object>();
            jsReadFile["cmd"] = "file_list";
            jsReadFile["id"] = AirBurnConstIds.GetFiles;
            jsReadFile["type"] = type;
            jsReadFile["path"] = paths.Keys.Select(path => this.ApplicationId == 1103 ? PathToApple(path) : path).ToList();
            paths.ForEach(pair => { this.fileTransfers.Add(pair); });
            SendCommd(AirBurnConstIds.GetFiles, jsReadFile);
        }

        /// <summary>
        /// Marks each path as pending (true) and sends all of them in one delete command; the
        /// delete reply in ProcessResponse settles each entry. Unlike the read and metadata calls,
        /// the paths are not converted for application id 1103.
        /// </summary>
        public void DeleteFile(string type, IList<string> paths)
        {
            IDictionary<string, object> jsDelete = new Dictionary<string, object>();
            jsDelete["cmd"] = "delete";
            jsDelete["id"] = AirBurnConstIds.DeleteFiles;
            jsDelete["type"] = type;
            jsDelete["path"] = paths;
            paths.ForEach(path => { this.filesToDelete[path] = true; });
            SendCommd(AirBurnConstIds.DeleteFiles, jsDelete);
        }

        /// <summary>
        /// Sends a transfer-completed status using the literal id 200, both in the JSON and in the
        /// send call.
        /// </summary>
        public void Finish()
        {
            IDictionary<string, object> jsFinish = new Dictionary<string, object>();
            jsFinish["cmd"] = "transfer";
            jsFinish["id"] = 200;
            jsFinish["status"] = "completed";
            SendCommd(200, jsFinish);
        }

        /// <summary>
        /// Asks the device to stop everything, then cancels and drops every tracked transfer in
        /// both directions. fileTransfers and filesToDelete are kept.
        /// </summary>
        public void Cancel()
        {
            IDictionary<string, object> jsObject = new Dictionary<string, object>();
            jsObject["cmd"] = "cancel_all";
            jsObject["id"] = AirBurnConstIds.CancelAll;
            SendCommd(AirBurnConstIds.CancelAll, jsObject);

            // Each transfer is cancelled before Clear empties the map. The lambdas only call
            // Cancel and do not change the dictionary during the walk.
            this.dataTransfersIn.ForEach(pair => { pair.Value.Cancel(); });
            this.dataTransfersIn.Clear();

            this.DataTransfersOut.ForEach(pair => { pair.Value.Cancel(); });
            this.DataTransfersOut.Clear();
        }

        /// <summary>
        /// Everything is queued on the dispatcher, so the client cancel and all map updates happen
        /// later on that thread. The id is cast to int for the client call. When a path is given,
        /// its pending ReadFiles destination is dropped, so a later start for that path falls back
        /// to the WifiSync folder.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public void CancelTransfer(uint transferId, string path = null)
        {
            this.dispatcher.BeginInvoke(
                new Action(() =>
                {
                    // Cancel transfer firstly
                    AirBurnServer.Instance.GetClient(clientId).CancelTransfer((int)transferId);

                    if (this.dataTransfersIn.ContainsKey(transferId))
                    {
                        this.dataTransfersIn[transferId].Cancel();
                        this.dataTransfersIn.Remove(transferId);
                    }

                    if (this.DataTransfersOut.ContainsKey(transferId))
                    {
                        this.DataTransfersOut[transferId].Cancel();
                        this.DataTransfersOut.Remove(transferId);
                    }

                    if (!string.IsNullOrEmpty(path))
                    {
                        this.fileTransfers.Remove(path);
                    }
                }));
        }

        /// <summary>
        /// Routes a JSON text message. Objects with "cmd" are device requests and objects with
        /// "ret" are replies to our commands. A message with neither key is ignored, and "cmd" wins
        /// if both are present.
        /// </summary>
        public void OnTextMessage(string text)
        {
            using (TextReader strReader = new StringReader(text))
            {
                IDictionary<string, object> jsObject = new Dictionary<string, object>();
                JsonHelper.DeserializeJSObject(jsObject, strReader);

                if (jsObject.ContainsKey("cmd"))
                {
                    this.ProcessRequest(jsObject);
                }
                else if (jsObject.ContainsKey("ret"))
                {
                    this.ProcessResponse(jsObject);
                }
            }
        }

        /// <summary>
        /// Called when the device opens a data transfer. It settles transfers that carry nothing,
        /// such as empty browse lists and failed thumbnails, chooses where file data will be
        /// written, and registers transfers that report success so OnDataTransferring can collect
        /// their chunks.
        /// </summary>
        public void OnDataStart(uint transferId, string name, string type, ulong size)
        {
            DataTransfer dataTransfer = new DataTransfer(name, type, size);
            if (dataTransfer.ContentType == "browse")
            {
                // An empty or failed browse counts both as a finished browse reply and as a kind
                // with no files. Example with mediaTypes 3: once audio, photo and video have all
                // started empty, noFilesCount reaches 3, IsPhotoForbidden is set and the scan
                // completes at once.
                if (size == 0 || !dataTransfer.Result)
                {
                    this.transferDataCount++;
                    this.noFilesCount++;
                    if (noFilesCount == this.mediaTypes)
                    {
                        this.IsPhotoForbidden = true;
                        this.FileScanCompleted();
                    }

                    return;
                }
            }

            if (dataTransfer.ContentType == "file")
            {
                // A path requested through ReadFiles is redirected to its stored destination and
                // then removed, so each request is honoured once.
                if (this.fileTransfers.ContainsKey(dataTransfer.Path))
                {
                    string filePath = dataTransfer.Path;
                    dataTransfer.Path = this.fileTransfers[dataTransfer.Path];

                    this.fileTransfers.Remove(filePath);
                }
                else
                {
                    // Unrequested files go to a WifiSync folder under the roaming application data
                    // folder, created on demand. Only the file name part is kept, e.g. a name
                    // ending in "/DCIM/a.jpg" is written as WifiSync\a.jpg.
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\WifiSync";
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    if (this.ApplicationId == 1103)
                    {
                        path = path + @"\" + Path.GetFileName(PathFromApple(name));
                    }
                    else
                    {
                        path = path + @"\" + Path.GetFileName(name);
                    }

                    dataTransfer.Path = path;
                }
            }

            // Only successful transfers are tracked. A failed thumbnail still counts toward
            // thumbnailExtractedCount, so the end-of-scan check can still be met.
            if (dataTransfer.Result)
            {
                this.dataTransfersIn[transferId] = dataTransfer;
            }
            else if (dataTransfer.ContentType == "thumbnail")
            {
                if (this.scanningfiles.ContainsKey(dataTransfer.Path) && this.scanningfiles[dataTransfer.Path].File != null)
                {
                    this.scanningfiles[dataTransfer.Path].ThumbnailState = ThumbnailState.Failed;
                }

                this.thumbnailExtractedCount++;

                // Completion needs three things: all browse replies in (transferDataCount equals
                // mediaTypes), savedFilesCount equal to the number of scanned files, and every
                // expected thumbnail counted. The thumbnail branch of OnDataTransferring makes the
                // same check.
                if (this.transferDataCount == this.mediaTypes
                    && this.savedFilesCount == this.scanningfiles.Count
                    && this.thumbnailExtractedCount == this.totalThumbnailCount)
                {
                    MediaLibraries.DeviceLibrary.BeginInvoke((mediaLibrary) =>
                    {
                        // Copies each item's collected thumbnail state onto its library File, then
                        // saves once and reports completion.
                        foreach (var scanningFile in this.scanningfiles)
                        {
                            scanningFile.Value.File.ThumbnailState = scanningFile.Value.ThumbnailState;
                        }

                        mediaLibrary.Save(true);
                        FileScanCompleted();
                    });
                }
            }
        }

        /// <summary>
        /// Receives one chunk of an incoming transfer; chunks for unknown ids are dropped. A false
        /// result from DataTransfer.Build is treated as the end: the entry is removed and the
        /// finished content is handled by its content type (browse list, metadata, thumbnail image
        /// or file-change notice). Other types, such as "file", fall to the default branch with no
        /// further work.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Performance", 
            "CA1809:AvoidExcessiveLocals")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design", 
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Maintainability", 
            "CA1505:AvoidUnmaintainableCode")]
        public void OnDataTransferring(uint transferId, byte[] data)
        {
            if (!this.dataTransfersIn.ContainsKey(transferId))
            {
                return;
            }

            DataTransfer dataTransfer = this.dataTransfersIn[transferId];
            if (!dataTransfer.Build(data))
            {
                this.dataTransfersIn.Remove(transferId);

                Trace.TraceInformation("*****OnDataTransferring, transferId:{0}, contentType:{1}", transferId, dataTransfer.ContentType);

                switch (dataTransfer.ContentType)
                {
                    case "browse":
                        {
                            // A browse reply that finishes after a cancel is dropped without being
                            // counted, so the scan cannot complete from stale data.
                            if (this.isCanceled)
                            {
                                return;
                            }

                            this.transferDataCount++;

                            // Extract data
                            using (TextReader strReader = new StreamReader(dataTransfer.Content))
                            {
                                var jsObject = new Dictionary<string, object>();
                                JsonHelper.DeserializeJSObject(jsObject, strReader);
                                // A reply with no "items" key only bumps transferDataCount. It
                                // counts neither as files nor as an empty kind.
                                if (jsObject.ContainsKey("items"))
                                {
                                    var items = (IList<object>)jsObject["items"];
                                    if (items.Count > 0)
                                    {
                                        // Holds the type of the last non-null item, so all items
                                        // in one reply are treated as a single media type.
                                        string type = null;

                                        IList<string> paths = new List<string>();
                                        foreach (IDictionary<string, object> item in items)
                                        {
                                            if (this.isCanceled)
                                            {
                                                return;
                                            }

                                            if (item == null)
                                            {
                                                continue;
                                            }

                                            type = (string)item["type"];
                                            string path = (string)item["path"];

                                            if (this.ApplicationId == 1103)
                                            {
                                                path = PathFromApple(path);
                                            }

                                            // The map lookup throws for any type other than photo,
                                            // audio or video (compared in lowercase).
                                            var file = new FileItem
                                            {
                                                MediaKind = this.map[type.ToLower(CultureInfo.CurrentCulture)],
                                                Name = (string)item["name"],
                                                Path = path,
                                                MimeType = (string)item["mime_type"],
                                                Size = (long)item["size"]
                                            };

                                            var fileScannerSettings = MediaLibraries.LocalLibrary.FileScannerSettings;
                                            // Files below the library's minimum size for their
                                            // kind are skipped. When no settings are loaded, every
                                            // file is kept.
                                            if (fileScannerSettings == null || !fileScannerSettings.IsTooSmall(file.Size, file.MediaKind))
                                            {
                                                // A later duplicate of a path overwrites the earlier
                                                // item.
                                                this.scanningfiles[file.Path] = file;
                                                paths.Add(file.Path);
                                            }
                                        }

                                        // Paths are requested in chunks of chunkSize. Example: 250
                                        // paths give requests of 100, 100 and 50, and the short
                                        // last chunk sets remainings to null. With exactly 200
                                        // paths, the second Skip leaves an empty list and the loop
                                        // also stops.
                                        if (!string.IsNullOrEmpty(type) && paths.Count > 0)
                                        {
                                            IList<string> subPaths = new List<string>();

                                            IList<string> remainings = paths.ToList();
                                            while (!remainings.IsNullOrEmpty())
                                            {
                                                if (this.isCanceled)
                                                {
                                                    return;
                                                }

                                                subPaths = remainings.Take(chunkSize).ToList();
                                                remainings = subPaths.Count == chunkSize ? remainings.Skip(chunkSize).ToList() : null;
                                                GetMetadata(type, subPaths);
                                            }
                                        }
                                        else
                                        {
                                            Trace.TraceInformation("*****OnDataTransferring, no files of this media type");

                                            // If no files of this mediakind, increase the count and delete all files of this mediakind from current medialibrary 
                                            this.noFilesCount++;
                                            // Reached when every item was null or was filtered out
                                            // as too small. Library files of that kind that are
                                            // not in the current scan are then removed, and the
                                            // kind counts as empty.
                                            if (!string.IsNullOrEmpty(type))
                                            {
                                                DeleteAllFilesByType(this.map[type.ToLower(CultureInfo.CurrentCulture)]);
                                            }

                                            // Scan completed if no files in all media kinds
                                            if (this.noFilesCount == this.mediaTypes)
                                            {
                                                FileScanCompleted();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // No files of this media kind, increase the count
                                        this.noFilesCount++;

                                        // Scan completed if no files in all media kinds
                                        if (this.noFilesCount == this.mediaTypes)
                                        {
                                            FileScanCompleted();
                                        }
                                    }
                                }
                            }
                        }

                        break;
                    // A metadata reply carries one list under "audios", "videos" or "photos",
                    // checked in that order; only the first list present is read.
                    case "metadata":
                        // Extract metadata
                        using (TextReader strReader = new StreamReader(dataTransfer.Content))
                        {
                            var jsObject = new Dictionary<string, object>();
                            JsonHelper.DeserializeJSObject(jsObject, strReader);
                            if (!jsObject.ContainsKey("items"))
                            {
                                return;
                            }

                            IDictionary<string, object> items = (IDictionary<string, object>)jsObject["items"];
                            IList<object> metadataList = null;
                            if (items.ContainsKey("audios"))
                            {
                                metadataList = (IList<object>)items["audios"];
                            }
                            else if (items.ContainsKey("videos"))
                            {
                                metadataList = (IList<object>)items["videos"];
                            }
                            else if (items.ContainsKey("photos"))
                            {
                                metadataList = (IList<object>)items["photos"];
                            }

                            if (metadataList != null)
                            {
                                IDictionary<string, FileItem> filesToSave = new Dictionary<string, FileItem>();
                                IDictionary<string, FileItem> filesToScan = new Dictionary<string, FileItem>();
                                // Each entry is matched by local path, first against the current
                                // scan and then against files reported as changed (key "modified"
                                // plus path). Entries that match neither are ignored.
                                foreach (IDictionary<string, object> metadata in metadataList)
                                {
                                    if (this.isCanceled)
                                    {
                                        return;
                                    }

                                    string path = (string)metadata["path"];
                                    if (this.ApplicationId == 1103)
                                    {
                                        path = PathFromApple(path);
                                    }

                                    if (this.scanningfiles.ContainsKey(path))
                                    {
                                        // Set metadata
                                        if (!this.isCanceled)
                                        {
                                            // The Add below throws ArgumentException if the same
                                            // path appears twice in one reply.
                                            this.scanningfiles[path].Metadata = metadata;

                                            // Add this item to filesToSave
                                            filesToSave.Add(path, this.scanningfiles[path]);
                                        }
                                    }
                                    else
                                    {
                                        // for metadata from DataTransferring of modifiedFiles
                                        string modifiedFileKey = "modified" + path;
                                        if (this.modifiedFiles.ContainsKey(modifiedFileKey))
                                        {
                                            this.modifiedFiles[modifiedFileKey].Metadata = metadata;
                                            filesToScan.Add(path, this.modifiedFiles[modifiedFileKey]);
                                        }
                                    }
                                }

                                // Changed files are reconciled first with scan=false, then the
                                // scan batch with scan=true; the scan batch is skipped once the
                                // scan is canceled.
                                if (!filesToScan.IsNullOrEmpty())
                                {
                                    ScanFiles(filesToScan, false);
                                }

                                if ((!filesToSave.IsNullOrEmpty()) && (!this.isCanceled))
                                {
                                    ScanFiles(filesToSave, true);
                                }
                            }
                        }

                        break;
                    // One thumbnail image arrives per transfer, identified by dataTransfer.Path. A
                    // changed file is served first; otherwise the image belongs to the running
                    // scan and counts toward completion.
                    case "thumbnail":
                        {
                            var thumbnail = dataTransfer.Content;
                            var path = dataTransfer.Path;
                            FileItem fileItem = null;
                            // fileItem is still null when the lambda is declared. The lambda reads
                            // the captured variable only when invoked, after one of the branches
                            // below has set it.
                            Action insertThumbnail = () =>
                                {
                                    try
                                    {
                                        // The thumbnail key is built from the library folder id
                                        // and a name. For application id 1103 the name is the
                                        // item's Name, because the local path's file name is the
                                        // id-plus-extension form made by PathFromApple; otherwise
                                        // it is the path's file name.
                                        long folderId = fileItem.File.FKFolder;
                                        MediaObjectId objectId = null;
                                        if (this.ApplicationId == 1103)
                                        {
                                            objectId = new MediaObjectId(folderId, fileItem.Name, true);
                                        }
                                        else
                                        {
                                            objectId = new MediaObjectId(folderId, Path.GetFileName(path), true);
                                        }

                                        object modificationDate;
                                        DateTime modified = DateTime.Now;
                                        // Falls back to the current time when the metadata has no
                                        // modification date. A stored value that is not a DateTime
                                        // makes the cast throw, and the item is then marked
                                        // Failed.
                                        if (fileItem.Metadata.TryGetValue("modified_date", out modificationDate))
                                        {
                                            modified = (DateTime)modificationDate;
                                        }

                                        // Both resized images are built from the same source
                                        // stream, so it is rewound before each ImageManager reads
                                        // it.
                                        thumbnail.Seek(0, SeekOrigin.Begin);

                                        Stream bigThumbnail = null;
                                        using (ImageManager im = new ImageManager(thumbnail))
                                        {
                                            // Cut down to 256 x 256
                                            im.Apply(new ThumbnailResizeOperation(256));

                                            // The 256-pixel PNG is stored as the photo-size
                                            // thumbnail, and the 128-pixel PNG below as the
                                            // audio/video size, both under the same object id and
                                            // time.
                                            bigThumbnail = im.Export(ImageProcessLib.ImageProcess_ImageFormat.ImageProcess_PNG);
                                            bigThumbnail.Seek(0, SeekOrigin.Begin);
                                        }

                                        ThumbnailExtractor.PutThumbnailStream(objectId, ThumbnailSize.PhotoThumbnail, modified, bigThumbnail);

                                        // Put another thumbnail size to make compability with media library engine
                                        thumbnail.Seek(0, SeekOrigin.Begin);
                                        Stream smallThumbnail = null;
                                        using (ImageManager im1 = new ImageManager(thumbnail))
                                        {
                                            // Cut down to 128 x 128
                                            im1.Apply(new ThumbnailResizeOperation(128));

                                            smallThumbnail = im1.Export(ImageProcessLib.ImageProcess_ImageFormat.ImageProcess_PNG);
                                            smallThumbnail.Seek(0, SeekOrigin.Begin);
                                        }

                                        ThumbnailExtractor.PutThumbnailStream(objectId, ThumbnailSize.AudioVideoThumbnail, modified, smallThumbnail);

                                        fileItem.ThumbnailState = ThumbnailState.Generated;
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any failure while resizing or storing marks only this
                                        // item Failed; the error is traced and scanning goes on.
                                        fileItem.ThumbnailState = ThumbnailState.Failed;
                                        Trace.TraceError(ex.Message);
                                    }
                                };

                            string modifiedFileKey = "modified" + path;
                            // A changed file's thumbnail is written at once and its entry removed,
                            // so a repeat for the same path falls to the scan branch. It is not
                            // counted in thumbnailExtractedCount.
                            if (this.modifiedFiles.ContainsKey(modifiedFileKey) && this.modifiedFiles[modifiedFileKey].File != null)
                            {
                                fileItem = this.modifiedFiles[modifiedFileKey];
                                this.modifiedFiles.Remove(modifiedFileKey);
                                insertThumbnail();
                                // The resulting state is copied to the library record and saved on
                                // the library queue.
                                MediaLibraries.DeviceLibrary.BeginInvoke((mediaLibrary) =>
                                {
                                    fileItem.File.ThumbnailState = fileItem.ThumbnailState;
                                    mediaLibrary.Save(true);
                                });
                            }
                            else
                            {
                                // break leaves the switch, so a canceled scan neither stores the
                                // image nor counts it.
                                if (this.isCanceled)
                                {
                                    break;
                                }

                                if (this.scanningfiles.ContainsKey(path) && this.scanningfiles[path].File != null)
                                {
                                    fileItem = this.scanningfiles[path];
                                    insertThumbnail();
                                }

                                // Counted even when the path is not a scanned file with a library
                                // record, so unmatched thumbnails still move the scan toward
                                // completion.
                                this.thumbnailExtractedCount++;

                                if (this.transferDataCount == this.mediaTypes 
                                    && this.savedFilesCount == this.scanningfiles.Count 
                                    && this.thumbnailExtractedCount == this.totalThumbnailCount)
                                {
                                    MediaLibraries.DeviceLibrary.BeginInvoke((mediaLibrary) =>
                                    {
                                        // Only states that are not already Generated are copied,
                                        // so a thumbnail produced earlier is never downgraded by
                                        // this pass.
                                        foreach (var scanningFile in this.scanningfiles)
                                        {
                                            if (scanningFile.Value.File.ThumbnailState != ThumbnailState.Generated)
                                            {
                                                scanningFile.Value.File.ThumbnailState = scanningFile.Value.ThumbnailState;
                                            }
                                        }

                                        mediaLibrary.Save(true);
                                        FileScanCompleted();
                                    });
                                }
                            }
                        }

                        break;
                    // A change notice lists added and modified entries with the same fields as
                    // browse items, plus a "delete" list. Added and modified entries are stored in
                    // modifiedFiles and their metadata is requested per type. The metadata reply
                    // then reaches ScanFiles with scan=false.
                    case "file_changed":
                        using (TextReader strReader = new StreamReader(dataTransfer.Content))
                        {
                            var jsObject = new Dictionary<string, object>();
                            JsonHelper.DeserializeJSObject(jsObject, strReader);

                            IEnumerable<object> metadataList = new List<object>();
                            if (jsObject.ContainsKey("add"))
                            {
                                metadataList = (IList<object>)jsObject["add"];
                            }

                            if (jsObject.ContainsKey("modified"))
                            {
                                // Union removes duplicates by default equality, which for
                                // dictionary items is reference equality, so equal-looking entries
                                // from both lists are both kept.
                                metadataList = metadataList.Union((IList<object>)jsObject["modified"]);
                            }

                            if (metadataList.Count() > 0)
                            {
                                IDictionary<string, IList<string>> typePathMap = new Dictionary<string, IList<string>>();
                                foreach (IDictionary<string, object> item in metadataList)
                                {
                                    if (item == null)
                                    {
                                        continue;
                                    }

                                    // The type is lowercased here and used both as the map key and
                                    // as the grouping key, so "Photo" and "photo" share one
                                    // metadata request.
                                    string type = ((string)item["type"]).ToLower(CultureInfo.CurrentCulture);
                                    string path = (string)item["path"];

                                    if (this.ApplicationId == 1103)
                                    {
                                        path = PathFromApple(path);
                                    }

                                    var file = new FileItem
                                    {
                                        MediaKind = this.map[type],
                                        Name = (string)item["name"],
                                        Path = path,
                                        MimeType = (string)item["mime_type"],
                                        Size = (long)item["size"]
                                    };

                                    var fileScannerSettings = MediaLibraries.LocalLibrary.FileScannerSettings;
                                    if (fileScannerSettings == null || !fileScannerSettings.IsTooSmall(file.Size, file.MediaKind))
                                    {
                                        IList<string> paths;
                                        if (typePathMap.ContainsKey(type))
                                        {
                                            paths = typePathMap[type];
                                        }
                                        else
                                        {
                                            paths = new List<string>();
                                            typePathMap[type] = paths;
                                        }

                                        // Stored under "modified" plus path; the metadata branch,
                                        // the thumbnail branch and ScanFiles all rebuild the key
                                        // the same way.
                                        this.modifiedFiles["modified" + file.Path] = file;
                                        paths.Add(file.Path);
                                    }
                                }

                                foreach (var pair in typePathMap)
                                {
                                    GetMetadata(pair.Key, pair.Value);
                                }
                            }

                            if (jsObject.ContainsKey("delete"))
                            {
                                var delete = (IList<object>)jsObject["delete"];
                                // Each entry's string form is compared with File.PersistentIDHash
                                // across all library files, not only this device's. Matches are
                                // deleted, then the library is saved once.
                                MediaLibraries.DeviceLibrary.BeginInvoke((mediaLibrary) =>
                                    {
                                        foreach (var file in delete)
                                        {
                                            var pathMD5 = file.ToString();

                                            var existedFile = mediaLibrary.Entities.File.AsEnumerable().FirstOrDefault(mFile => mFile.PersistentIDHash == pathMD5);
                                            if (existedFile != null)
                                            {
                                                mediaLibrary.Entities.File.DeleteObject(existedFile);
                                            }
                                        }

                                        mediaLibrary.Save(true);
                                    });
                            }
                        }

                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Reports upload progress for a transfer started by WriteFile. transferredSize is added to
        /// Position, info type 1 drops the entry, and TransferStateChanged gets the percentage
        /// Position*100/Size. Example: Size 2000 and Position 500 give 25. The local dataTransfer
        /// is still read after removal.
        /// </summary>
        public void OnInfoTransferring(uint transferId, uint infoType, uint finishType, ulong transferredSize)
        {
            Trace.TraceInformation("*****OnInfoTransferring, transferId:{0}, infoType:{1}, finishType:{2}, transferredSize{3}", transferId, infoType, finishType, transferredSize);
            if (!this.DataTransfersOut.ContainsKey(transferId))
            {
                return;
            }

            DataTransfer dataTransfer = this.DataTransfersOut[transferId];
            dataTransfer.Position += transferredSize;

            if (infoType == 1 && this.DataTransfersOut.ContainsKey(transferId))
            {
                this.DataTransfersOut.Remove(transferId);
            }

            if (this.TransferStateChanged != null)
            {
                // infoType is cast straight to TransferState, and finishType 2 sets the event's
                // boolean.
                this.TransferStateChanged(this, new TransferStateChangedEventArgs((TransferState)infoType, (uint)(dataTransfer.Position * 100 / dataTransfer.Size), finishType == 2));
            }
        }

        // Send json object to client
        private void SendCommd(int cmd, IDictionary<string, object> jsObject)
        {
            // Serialization happens on the caller's thread before queueing, so callers may reuse
            // or change the dictionary right after the call. The send itself runs later on the
            // captured dispatcher, in the order the calls were queued.
            string json = string.Empty;
            using (StringWriter strWriter = new StringWriter(CultureInfo.CurrentCulture))
            {
                JsonHelper.SerializeJSObject(jsObject, strWriter);
                json = strWriter.ToString();
            }

            this.dispatcher.BeginInvoke(
                new Action(() =>
                {
                    AirBurnServer.Instance.GetClient(clientId).SendTextMessage(cmd, json);

                    Trace.TraceInformation("*****SendCommd, cmd:{0}, json:{1}", cmd, json);
                }));
        }

        /// <summary>
        /// Commands started by the device are accepted, but nothing is done with them.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Usage", 
            "CA1801:ReviewUnusedParameters",
            MessageId = "jsObject")]
        private void ProcessRequest(IDictionary<string, object> jsObject)
        {
        }

        // Process response from client
        private void ProcessResponse(IDictionary<string, object> jsObject)
        {
            // A reply whose "ret" is not one of the handled names is ignored. A non-string value
            // makes the cast throw.
            string retType = (string)jsObject["ret"];
            switch (retType)
            {
                case "info":
                    if (jsObject.ContainsKey("name"))
                    {
                        this.Name = (string)jsObject["name"];
                    }

                    if (jsObject.ContainsKey("description"))
                    {
                        this.Description = (string)jsObject["description"];
                    }

                    if (jsObject.ContainsKey("version"))
                    {
                        this.Version = (string)jsObject["version"];
                    }

                    // The app id may arrive as a number or as text; text that does not parse
                    // leaves ApplicationId unchanged. The value 1103 lowers mediaTypes to 2, and
                    // nothing here sets it back to 3.
                    if (jsObject.ContainsKey("appId"))
                    {
                        object appId = jsObject["appId"];
                        if (appId is long)
                        {
                            this.ApplicationId = (long)appId;
                        }
                        else
                        {
                            long appIdValue = 0;
                            if (long.TryParse((string)appId, out appIdValue))
                            {
                                this.ApplicationId = appIdValue;
                            }
                        }

                        if (this.ApplicationId == 1103)
                        {
                            this.mediaTypes = 2;
                        }
                    }

                    // Ask device for its storages
                    jsObject = new Dictionary<string, object>();
                    // Every info reply triggers a detail_info request, so storages and drives are
                    // registered only after the device has identified itself. This JSON carries no
                    // id; the id goes only to the send call.
                    jsObject["cmd"] = "detail_info";
                    SendCommd(AirBurnConstIds.GetDeviceDetails, jsObject);
                    break;

                // Registers each new storage. The numeric fields are cast to long, so they must
                // arrive as long values. A storage whose name is already known is skipped, while
                // one without a name is always added.
                case "detail_info":
                    if (jsObject.ContainsKey("storage"))
                    {
                        IList<object> items = (IList<object>)jsObject["storage"];
                        foreach (IDictionary<string, object> item in items)
                        {
                            // Declared inside the loop, so each queued library update captures its
                            // own storage.
                            Storage storage = new Storage();

                            if (item.ContainsKey("storage"))
                            {
                                storage.Name = (string)item["storage"];
                                if (this.Storages.Any(existing => existing.Name == storage.Name))
                                {
                                    continue;
                                }
                            }

                            if (item.ContainsKey("emptyCapacity"))
                            {
                                storage.Free = (long)item["emptyCapacity"];
                            }

                            if (item.ContainsKey("fullCapacity"))
                            {
                                storage.Capacity = (long)item["fullCapacity"];
                            }

                            if (item.ContainsKey("photo_number"))
                            {
                                storage.PhotoNumber = (long)item["photo_number"];
                            }

                            if (item.ContainsKey("photo_size"))
                            {
                                storage.PhotoSize = (long)item["photo_size"];
                            }

                            if (item.ContainsKey("video_number"))
                            {
                                storage.VideoNumber = (long)item["video_number"];
                            }

                            if (item.ContainsKey("video_size"))
                            {
                                storage.VideoSize = (long)item["video_size"];
                            }

                            if (item.ContainsKey("audio_number"))
                            {
                                storage.AudioNumber = (long)item["audio_number"];
                            }

                            if (item.ContainsKey("audio_size"))
                            {
                                storage.AudioSize = (long)item["audio_size"];
                            }

                            this.storages.Add(storage);
                            AirBurnServer.Instance.AddVolume(this, storage);

                            // Insert a record of DRIVE table for current device to indicate that it is connected.
                            MediaLibraries.DeviceLibrary.BeginInvoke((mediaLibrary) =>
                            {
                                // The drive name is this device's URI plus the storage name plus
                                // "/". An existing record is marked connected again; otherwise a
                                // new one is created.
                                string driveName = this.DeviceUri + storage.Name + "/";
                                var drive = mediaLibrary.Entities.Drive.FirstOrDefault(d => d.DriveName == driveName);
                                if (drive == null)
                                {
                                    drive = Ellemex.Framework.MediaLibrary.Drive.CreateDrive(0, driveName, true, false);
                                    mediaLibrary.Entities.Drive.AddObject(drive);
                                }
                                else
                                {
                                    drive.IsConnected = true;
                                }

                                mediaLibrary.Save(true);
                            });
                        }
                    }

                    break;
                // Settles filesToDelete per reported path: success removes the path, failure
                // leaves it marked false. Entries missing either key are skipped.
                case "delete":
                    if (jsObject.ContainsKey("result"))
                    {
                        foreach (IDictionary<string, object> pair in (IList<object>)jsObject["result"])
                        {
                            if (pair.ContainsKey("isDeleted") && pair.ContainsKey("path"))
                            {
                                if ((bool)pair["isDeleted"])
                                {
                                    this.filesToDelete.Remove((string)pair["path"]);
                                }
                                else
                                {
                                    this.filesToDelete[(string)pair["path"]] = false;
                                }
                            }
                        }
                    }

                    break;
                // A failure reason is stored only when result, error and target_path are all
                // present and result is "fail".
                case "transfer_data":
                    if (jsObject.ContainsKey("result") && jsObject.ContainsKey("error") && jsObject.ContainsKey("target_path"))
                    {
                        if ((string)jsObject["result"] == "fail")
                        {
                            this.dataTransferFailureReason[(string)jsObject["target_path"]] = (string)jsObject["error"];
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Removes from the library every file of one media kind that belongs to this device's
        /// WIFISYNC relation groups, except paths found in the current scan, along with their
        /// thumbnail files, then deletes those groups. type is a library kind such as "music",
        /// compared with the lowercased MediaKind.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design", 
            "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void DeleteAllFilesByType(string type)
        {
            try
            {
                MediaLibraries.DeviceLibrary.BeginInvoke((mediaLibrary) =>
                {
                    // A group belongs to this device when the drive of its first file starts with
                    // DeviceUri (case-insensitive), and it qualifies when any of its files has the
                    // requested kind. GroupType only needs to contain "WIFISYNC".
                    var deviceFileRelations = mediaLibrary.Entities.FileRelationGroups.Where(item => item.GroupType.Contains("WIFISYNC") && item.Files.Select(file => file.Entity as File).FirstOrDefault().Drive.DriveName.StartsWith(this.DeviceUri.ToString(), StringComparison.CurrentCultureIgnoreCase) && item.Files.Any(file => file.Entity.MediaKind.ToString().ToLower(CultureInfo.CurrentCulture) == type)).ToList();
                    if (!deviceFileRelations.IsNullOrEmpty())
                    {
                        foreach (var item in deviceFileRelations)
                        {
                            item.Files.ForEach(file =>
                                {
                                    if (!this.scanningfiles.ContainsKey(file.Entity.Path))
                                    {
                                        mediaLibrary.Entities.File.DeleteObject(file.Entity as File);

                                        if (ThumbnailExtractor.ThumbnailFolderPath != null)
                                        {
                                            var path = ThumbnailExtractor.ThumbnailFolderPath.GetThumbnailFilePath(file.Entity);
                                            if (System.IO.File.Exists(path))
                                            {
                                                System.IO.File.Delete(path);
                                            }
                                        }
                                    }
                                });
                        }
                    }

                    // The same query runs again after the file deletions, this time to remove the
                    // groups themselves, before a single save.
                    mediaLibrary.Entities.FileRelationGroups.Where(item => item.GroupType.Contains("WIFISYNC") && item.Files.Select(file => file.Entity as File).FirstOrDefault().Drive.DriveName.StartsWith(this.DeviceUri.ToString(), StringComparison.CurrentCultureIgnoreCase) && item.Files.Any(file => file.Entity.MediaKind.ToString().ToLower(CultureInfo.CurrentCulture) == type)).ForEach(item => mediaLibrary.Entities.FileRelationGroups.DeleteObject(item));
                    mediaLibrary.Save(true);
                });
            }
            catch (Exception ex)
            {
                // Errors that reach this catch are traced and not rethrown.
                Trace.TraceError(ex.Message);
            }
        }

        /// <summary>
        /// Reconciles a batch of FileItems with the library through a DSQueueCreator job. scan=true
        /// handles a browse batch using the kind of its first entry; scan=false handles changed
        /// files using lastMediaKind. In both cases, library files of that kind other than changed
        /// ones are compared with the batch by path, and those whose size or modification time
        /// differ are passed as removed.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Maintainability", 
            "CA1505:AvoidUnmaintainableCode")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Performance", 
            "CA1811:AvoidUncalledPrivateCode")]
        private void ScanFiles(IDictionary<string, FileItem> filesToSave, bool scan)
        {
            if (filesToSave.IsNullOrEmpty())
            {
                return;
            }

            Trace.TraceInformation("*****ScanFiles, count:{0}, scan:{1}", filesToSave.Count, scan);
            // A canceled scan drops browse batches, but changed-file batches still go through.
            if (this.isCanceled && scan)
            {
                return;
            }

            MediaLibraries.DeviceLibrary.BeginInvoke((mediaLibrary) =>
            {
                if (!scan)
                {
                    // Changed files of the compared kind that already have a library record. They
                    // are left out of lastKindFiles and passed to the job separately.
                    var modifiedFilesSameKind = this.modifiedFiles.Where(item => item.Value.MediaKind == this.lastMediaKind && item.Value.File != null).Select(item => item.Value.File).ToList();
                    var lastKindFiles = mediaLibrary.Entities.File.AsEnumerable().Where(file => string.Compare(file.MediaKind.ToString(), this.lastMediaKind, StringComparison.OrdinalIgnoreCase) == 0).ToList().Where(file => !modifiedFilesSameKind.Any(item => item.Path == file.Path)).ToList();
                    var deviceRelationGroup = mediaLibrary.Entities.FileRelationGroups.Where(item => item.GroupType == "WIFISYNC" && item.Files.Select(file => file.Entity as File).FirstOrDefault().Drive.DriveName.StartsWith(this.DeviceUri.ToString(), StringComparison.CurrentCultureIgnoreCase) && item.Files.Any(file => file.Entity.MediaKind.ToString().ToLower(CultureInfo.CurrentCulture) == this.lastMediaKind.ToString().ToLower(CultureInfo.CurrentCulture))).ToList();
                    // The job is built only when the library holds files of this kind and this
                    // device has relation groups for it. With groups but no files, the groups are
                    // simply deleted.
                    if (!lastKindFiles.IsNullOrEmpty() && !deviceRelationGroup.IsNullOrEmpty())
                    {
                        // Example: a library file with FileSize 1000 and a batch entry on the same
                        // path whose File has 1200 is listed as removed; the same size and time
                        // leave it out. Batch entries without a library match do not appear.
                        var filesRemoved = (from each1 in lastKindFiles
                                                join each2 in filesToSave on each1.Path equals each2.Key
                                                where each1.FileSize - each2.Value.File.FileSize != 0 || !each1.FileModificationTime.Equals(each2.Value.File.FileModificationTime)
                                                select each1).ToList();

                        // Only the first job returned is committed. The non-scan branch passes no
                        // new files, only removed and changed ones.
                        var jobs = DSQueueCreator.GetJobQueue(this.DeviceUri.ToString(), this.lastMediaKind, null, null, filesRemoved, modifiedFilesSameKind, null, false);
                        var job = jobs.FirstOrDefault();
                        if (job != null)
                        {
                            job.Commit();
                        }
                    }
                    else if (!deviceRelationGroup.IsNullOrEmpty())
                    {
                        deviceRelationGroup.ForEach(item => mediaLibrary.Entities.FileRelationGroups.DeleteObject(item));
                    }

                    // Every changed file is saved, not only those of lastMediaKind.
                    this.modifiedFiles.ForEach(item => mediaLibrary.Save(item.Value.File));
                    // Recorded after use, so the next non-scan batch compares against this batch's
                    // kind.
                    this.lastMediaKind = filesToSave.First().Value.MediaKind;
                }
                else
                {
                    // Remove the File and its FileRelationGroup if the item is already exist.
                    var modifiedFilesSameKind = this.modifiedFiles.Where(item => item.Value.MediaKind == filesToSave.ElementAt(0).Value.MediaKind && item.Value.File != null).Select(item => item.Value.File).ToList();
                    var lastKindFiles = mediaLibrary.Entities.File.AsEnumerable().Where(file => string.Compare(file.MediaKind.ToString(), filesToSave.ElementAt(0).Value.MediaKind, StringComparison.OrdinalIgnoreCase) == 0).ToList().Where(file => !modifiedFilesSameKind.Any(item => item.Path == file.Path)).ToList();
                    var deviceRelationGroup = mediaLibrary.Entities.FileRelationGroups.Where(item => item.GroupType == "WIFISYNC" && item.Files.Select(file => file.Entity as File).FirstOrDefault().Drive.DriveName.StartsWith(this.DeviceUri.ToString(), StringComparison.CurrentCultureIgnoreCase) && item.Files.Any(file => file.Entity.MediaKind.ToString().ToLower(CultureInfo.CurrentCulture) == filesToSave.ElementAt(0).Value.MediaKind)).ToList();
                    if (!lastKindFiles.IsNullOrEmpty() && !deviceRelationGroup.IsNullOrEmpty())
                    {
                        var filesRemoved = (from each1 in lastKindFiles
                                                join each2 in filesToSave on each1.Path equals each2.Key
                                                where each1.FileSize - each2.Value.File.FileSize != 0 || !each1.FileModificationTime.Equals(each2.Value.File.FileModificationTime)
                                                select each1).ToList();
                        // Here the batch's library Files are passed as the new files.
                        var jobs = DSQueueCreator.GetJobQueue(this.DeviceUri.ToString(), filesToSave.ElementAt(0).Value.MediaKind, filesToSave.Select(item => item.Value.File).ToList(), null, filesRemoved, modifiedFilesSameKind, null, false);
                        var job = jobs.FirstOrDefault();
                        if (job != null)
                        {
                            job.Commit();
                        }
                    }
                    else if (!deviceRelationGroup.IsNullOrEmpty())
                    {
                        deviceRelationGroup.ForEach(item => mediaLibrary.Entities.FileRelationGroups.DeleteObject(item));
                    }

                    this.modifiedFiles.ForEach(item => mediaLibrary.Save(item.Value.File));
                }
            });
        }

        /// <summary>
        /// Copies known metadata keys onto a library File; missing keys leave fields unchanged, and
        /// a null argument does nothing. Dates must already be DateTime values. Numbers are parsed
        /// from their invariant string form, so a malformed value throws FormatException.
        /// </summary>
        public void UpdateMetadataFrom(IDictionary<string, object> metadata, File file)
        {
            if (metadata == null || file == null)
            {
                return;
            }

            object value;
            if (metadata.TryGetValue("modified_date", out value))
            {
                file.FileModificationTime = (DateTime)value;
            }

            if (metadata.TryGetValue("create_date", out value))
            {
                file.FileCreationTime = (DateTime)value;
            }

            // ItemCreationTime always follows FileCreationTime, even when no create_date was sent.
            file.ItemCreationTime = file.FileCreationTime;
            if (metadata.TryGetValue("artist", out value))
            {
                file.Artist = value.ToString();
            }

            if (metadata.TryGetValue("album", out value))
            {
                file.Album = value.ToString();
            }

            if (metadata.TryGetValue("genre", out value))
            {
                file.Genre = value.ToString();
            }

            if (metadata.TryGetValue("duration", out value))
            {
                // The duration arrives in milliseconds and is stored as ticks: "1500" gives 1.5
                // seconds, which is 15,000,000 ticks.
                file.Duration = TimeSpan.FromMilliseconds(double.Parse(value.ToString(), CultureInfo.InvariantCulture)).Ticks;
            }

            if (metadata.TryGetValue("track", out value))
            {
                file.TrackNumber = int.Parse(value.ToString(), NumberFormatInfo.InvariantInfo);
            }

            if (metadata.TryGetValue("year", out value))
            {
                file.ProductionYear = int.Parse(value.ToString(), NumberFormatInfo.InvariantInfo);
            }

            if (metadata.TryGetValue("width", out value))
            {
                file.Width = int.Parse(value.ToString(), NumberFormatInfo.InvariantInfo);
            }

            if (metadata.TryGetValue("height", out value))
            {
                file.Height = int.Parse(value.ToString(), NumberFormatInfo.InvariantInfo);
            }

            if (metadata.TryGetValue("size", out value))
            {
                file.FileSize = long.Parse(value.ToString(), NumberFormatInfo.InvariantInfo);
            }

            if (metadata.TryGetValue("title", out value))
            {
                file.Title = value.ToString();
            }

            // Use current time as update time, so it will be compared as the last updated item.
            file.RecordUpdatedTime = DateTime.Now;
        }

        /// <summary>
        /// Ends a scan: it clears Browsing and raises FileScannerFinished through the device
        /// library queue. storages.First() throws InvalidOperationException when no storage has
        /// been registered yet.
        /// </summary>
        public void FileScanCompleted()
        {
            Trace.TraceInformation("*****FileScanCompleted");
            this.Browsing = false;

            string driveName = this.DeviceUri + this.storages.First().Name + '/';
            MediaLibraries.DeviceLibrary.BeginInvoke((mediaLibrary) =>
            {
                if (FileScannerFinished != null)
                {
                    FileScannerFinished(this, new WifiDeviceFileScannerEventArgs(this.DeviceUri));
                }
            });
        }

        /// <summary>
        /// Each file's drive name, folder name, file name and extension are joined with no
        /// separators added and compared with targetPath by exact, case-sensitive string equality.
        /// The lambda sets isExist, which is read after Invoke returns.
        /// </summary>
        public bool FileExists(string targetPath)
        {
            if (string.IsNullOrEmpty(targetPath))
            {
                return false;
            }

            bool isExist = false;

            MediaLibraries.DeviceLibrary.Invoke((mediaLibrary) =>
            {
                // Using entity to check current target its devices's file and device's parent folder
                var fileExist = (from file in mediaLibrary.Entities.File.AsEnumerable()
                                 select new { DriveName = file.Drive.DriveName, FolderName = file.Folder.FolderName, FileName = file.FileName, Extenstion = file.Extension }).ToList().FirstOrDefault(file => file.DriveName + file.FolderName + file.FileName + file.Extenstion == targetPath);

                isExist = fileExist != null ? true : false;
            }, DispatcherPriority.Normal);

            return isExist;
        }

        #region File Path

        public static string PathFromApple(string path)
        {
            Uri uri;
            if (!Uri.TryCreate(path, UriKind.Absolute, out uri) || uri.IsFile)
            {
                return path;
            }

            string fileId = string.Empty;
            string ext = string.Empty;
            // All '?' characters are stripped before splitting on '&'. Pairs without '=' are
            // ignored, and only the text between the first and second '=' is kept as the value.
            string[] pairs = uri.Query.Replace("?", "").Split('&');
            foreach (string pair in pairs)
            {
                string[] items = pair.Split('=');
                if (items.Length > 1)
                {
                    if (items[0] == "id")
                    {
                        fileId = items[1];
                    }
                    else if (items[0] == "ext")
                    {
                        ext = items[1];
                    }
                }
            }

            if (string.IsNullOrEmpty(ext))
            {
                return String.Format(CultureInfo.InvariantCulture, "/{0}/{1}/{2}/{3}{4}", uri.Scheme, uri.Host, Path.GetFileNameWithoutExtension(uri.LocalPath), fileId, Path.GetExtension(uri.LocalPath));
            }
            else
            {
                return String.Format(CultureInfo.InvariantCulture, "/{0}/{1}/{2}/{3}/{4}{5}", uri.Scheme, uri.Host, Path.GetFileNameWithoutExtension(uri.LocalPath), ext, fileId, Path.GetExtension(uri.LocalPath));
            }
        }

        public static string PathToApple(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            string[] paths = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (paths.Length == 5)
            {
                string fileName = paths[4];
                return String.Format(CultureInfo.InvariantCulture, "{0}://{1}/{2}{3}?id={4}&ext={5}", paths[0], paths[1], paths[2], Path.GetExtension(fileName), Path.GetFileNameWithoutExtension(fileName), paths[3]);
            }
            else if (paths.Length == 4)
            {
                string fileName = paths[3];
                return String.Format(CultureInfo.InvariantCulture, "{0}://{1}/{2}{3}?id={4}", paths[0], paths[1], paths[2], Path.GetExtension(fileName), Path.GetFileNameWithoutExtension(fileName));
            }
            
            return path;
        }

        #endregion
    }
}
