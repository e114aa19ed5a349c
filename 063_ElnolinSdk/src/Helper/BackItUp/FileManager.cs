/*
 * Uploads local files into one named folder. On first authorization it creates that folder, or
 * finds it, and lists its contents to learn which names already exist. Files wait as create calls,
 * and ExecuteCall runs them one at a time. When overwrite is chosen it first deletes an entry with
 * the same name, then creates the entry and uploads its content. Every callback is posted to the
 * dispatcher, where it removes the finished call from ExecutingCalls, starts the next step and
 * raises FileUploaded. The three-state initialized field gates the work: null while setup is
 * pending, true once the listing has ended, false after setup failed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper.BackItUp
{
    public class FileManager : TransferManager
    {
        /// <summary>
        /// Maps a given MIME type to the one sent; a type without an entry is sent unchanged.
        /// </summary>
        private IDictionary<string, string> mimeTypeMap = new Dictionary<string, string>() { };
        /// <summary>
        /// Entries already in the folder, keyed by lowercased name. The listing fills it, each
        /// created file adds to it, and ExecuteCall reads it to detect name clashes.
        /// </summary>
        private IDictionary<string, Entry> mapFileNameToEntries = new Dictionary<string, Entry>();
        private string parentName;
        /// <summary>
        /// Id of the target folder. It stays null until setup creates or finds the folder, and
        /// ExecuteCall does nothing while it is empty.
        /// </summary>
        private string parentId;
        /// <summary>
        /// Refresh and Revoked reset this to null, and Authorized starts setup only while it is
        /// null.
        /// </summary>
        private bool? initialized;
        /// <summary>
        /// Set while ExecuteCall's loop runs, so a nested call returns instead of dequeuing
        /// alongside it.
        /// </summary>
        private bool isExecuting;

        /// <summary>
        /// Subscribes to authorization changes. If already authorized, it starts setup at once by
        /// creating parentName under parent id "0"; otherwise setup waits for Authorized.
        /// </summary>
        public FileManager(Dispatcher dispatcher, string parentName) : base(dispatcher)
        {
            this.parentName = parentName;
            CallManager.Instance.Authorized += CallManager_Authorized;
            CallManager.Instance.Revoked += CallManager_Revoked;

            if (CallManager.Instance.IsAuthorized)
            {
                CreateFileCall createFileCall = new CreateFileCall(parentName, string.Empty, 0, DateTime.Now) { ParentId = "0" };
                createFileCall.Callback = this.CreateFolderCallBack;
                CallManager.Instance.QueueCall(createFileCall);
            }
        }

        /// <summary>
        /// Called with the bare file name when that name already exists in the folder. Returning
        /// false skips the upload and reports the existing entry; with no handler set, existing
        /// files are overwritten.
        /// </summary>
        public Func<string, bool> AskForOverwrite { get; set; }

        /// <summary>
        /// Raised for each finished file, whether uploaded, failed, skipped or cancelled, with its
        /// path, the resulting File if any, and an error flag.
        /// </summary>
        public event EventHandler<FileUploadedEventArgs> FileUploaded;

        /// <summary>
        /// Raised when UploadFile queues a new path; the progress values are zero and only
        /// RemainedCount is filled.
        /// </summary>
        public event EventHandler<ProgressChangedEventArgs> FileAdded;


        /// <summary>
        /// Forgets the folder and its listing; the null initialized lets the next Authorized run
        /// setup again.
        /// </summary>
        private void CallManager_Revoked(object sender, EventArgs e)
        {
            this.mapFileNameToEntries = new Dictionary<string, Entry>();
            this.parentId = null;
            this.initialized = null;
        }

        /// <summary>
        /// Runs setup only while initialized is null, so an authorization after setup has ended
        /// starts nothing.
        /// </summary>
        private void CallManager_Authorized(object sender, EventArgs e)
        {
            if (!this.initialized.HasValue)
            {
                CreateFileCall createFileCall = new CreateFileCall(parentName, string.Empty, 0, DateTime.Now) { ParentId = "0" };
                createFileCall.Callback = this.CreateFolderCallBack;

                CallManager.Instance.QueueCall(createFileCall);
            }
        }

        /// <summary>
        /// Restarts setup with an empty name map, but only after the previous setup has ended;
        /// while setup is pending (null) this does nothing.
        /// </summary>
        public void Refresh()
        {
            if (this.initialized.HasValue)
            {
                this.mapFileNameToEntries = new Dictionary<string, Entry>();
                this.parentId = null;
                this.initialized = null;

                CreateFileCall createFileCall = new CreateFileCall(parentName, string.Empty, 0, DateTime.Now) { ParentId = "0" };
                createFileCall.Callback = this.CreateFolderCallBack;

                CallManager.Instance.QueueCall(createFileCall);
            }
        }

        /// <summary>
        /// Queues a create call for path unless the same path is already queued or running; a
        /// duplicate path is ignored with no event.
        /// </summary>
        public void UploadFile(string path, string mimeType, long size, DateTime modification)
        {
            // After a failed folder setup, uploads are dropped without notice. While setup is
            // pending they queue and wait until parentId is known and its listing has ended.
            if (this.initialized == false)
            {
                return;
            }

            if (!this.Exists(path))
            {
                // The first file of a new batch clears the failure counts and turns the transfer
                // flag on.
                if (this.ExecutingCalls.Count == 0 && this.Queue.Count == 0)
                {
                    this.ResetFailures();
                    this.IsTransfering = true;
                }

                CreateFileCall createFileCall = new CreateFileCall(path, this.mimeTypeMap.ContainsKey(mimeType) ? this.mimeTypeMap[mimeType] : mimeType, size, modification);
                this.Queue.Enqueue(createFileCall);
                // Posted to the dispatcher. ExecuteCall returns at once until parentId is known and
                // the listing has ended.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ExecuteCall();
                }));

                // RemainedCount counts non-cancelled create calls, queued or running, plus running
                // uploads; two queued creates and one running upload give 3.
                var filesAddedEvent = this.FileAdded;
                if (filesAddedEvent != null)
                {
                    filesAddedEvent(this, new ProgressChangedEventArgs(null, 0, 0)
                    {
                        RemainedCount = this.Queue.Union(this.ExecutingCalls).OfType<CreateFileCall>().Count(item => !item.IsCanceled) + this.ExecutingCalls.OfType<UploadFileCall>().Count(item => !item.IsCanceled),
                    });
                }
            }
        }

        /// <summary>
        /// A path counts as present while any queued or running call carries it: a delete waiting
        /// to re-create it, a create, or an upload.
        /// </summary>
        public bool Exists(string path)
        {
            CloudCall call = null;

            call = this.Queue.Union(this.ExecutingCalls).OfType<DeleteEntriesCall>().FirstOrDefault(cal => cal.CreateFileCall.Path == path);
            if (call == null)
            {
                call = this.Queue.Union(this.ExecutingCalls).OfType<CreateFileCall>().FirstOrDefault(cal => cal.Path == path);
                if (call == null)
                {
                    call = this.Queue.Union(this.ExecutingCalls).OfType<UploadFileCall>().FirstOrDefault(cal => cal.Path == path);
                }
            }

            return call != null;
        }

        /// <summary>
        /// Marks only the create call, so a file already in its delete or upload step is not found
        /// here and keeps going. The mark takes effect when ExecuteCall dequeues the call or when
        /// its create result arrives.
        /// </summary>
        public void Cancel(string path)
        {
            if (this.initialized == false)
            {
                return;
            }

            // Posted so the lookup runs on the dispatcher, where the callbacks also change these
            // lists.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                CreateFileCall createFileCall = this.Queue.Union(this.ExecutingCalls).OfType<CreateFileCall>().FirstOrDefault(call => call.Path == path);
                if (createFileCall != null)
                {
                    createFileCall.IsCanceled = true;
                }
            }));
        }

        /// <summary>
        /// Handles the folder create that setup sends.
        /// </summary>
        private void CreateFolderCallBack(CloudCall call)
        {
            CreateFileCall createFileCall = call as CreateFileCall;
            // Ok or Created gives the folder id directly, and the folder's contents are then
            // listed from offset 0.
            if (createFileCall.Result == CallResult.Ok || createFileCall.Result == CallResult.Created)
            {
                this.parentId = createFileCall.Entry.Id;

                ListEntriesCall listEntriesCall = new ListEntriesCall(this.parentId, 0, -1);
                listEntriesCall.Callback = this.ListUploadedCallback;
                CallManager.Instance.RequestCall(listEntriesCall, true);
            }
            else if (createFileCall.Result == CallResult.Conflict)
            {
                // On Conflict, the folder is looked up by name among the entries under parent id
                // "0".
                ListEntriesCall listEntriesCall = new ListEntriesCall("0", 0, -1);
                listEntriesCall.Callback = this.ListEntriesCallBack;
                CallManager.Instance.RequestCall(listEntriesCall, true);
            }
            else
            {
                // Any other result fails setup, and uploads and cancels return at once until
                // Refresh or a new authorization.
                this.initialized = false;
            }
        }

        /// <summary>
        /// Pages through the entries under "0", looking for a Directory whose name equals
        /// parentName exactly, case-sensitive.
        /// </summary>
        private void ListEntriesCallBack(CloudCall call)
        {
            ListEntriesCall listEntriesCall = call as ListEntriesCall;
            if (listEntriesCall.Result == CallResult.Ok)
            {
                Entry entry = listEntriesCall.Entries.FirstOrDefault(en => (en is Directory) && en.Name == this.parentName);
                if (entry != null)
                {
                    this.parentId = entry.Id;

                    // Once found, the folder's contents are listed next and ListUploadedCallback
                    // finishes setup.
                    ListEntriesCall listEntriesUploadedCall = new ListEntriesCall(this.parentId, 0, -1);
                    listEntriesUploadedCall.Callback = ListUploadedCallback;
                    CallManager.Instance.RequestCall(listEntriesUploadedCall, true);

                    return;
                }

                // A page without the folder asks for the page after it: offset 0 with count 50 of
                // total 120 asks again from 50.
                if (listEntriesCall.Offset + listEntriesCall.Count < listEntriesCall.Total)
                {
                    ListEntriesCall newListEntriesCall = new ListEntriesCall("0", listEntriesCall.Offset + listEntriesCall.Count, -1);
                    newListEntriesCall.Callback = this.ListEntriesCallBack;
                    CallManager.Instance.RequestCall(newListEntriesCall, true);

                    return;
                }

                this.initialized = true;
            }

            // A listing result other than Ok ends setup as failed.
            this.initialized = false;
        }

        /// <summary>
        /// Collects the folder's entries page by page into the name map; a later entry with the
        /// same lowercased name replaces an earlier one.
        /// </summary>
        private void ListUploadedCallback(CloudCall call)
        {
            ListEntriesCall listEntriesCall = call as ListEntriesCall;
            if (listEntriesCall.Result == CallResult.Ok)
            {
                if (listEntriesCall.Entries != null)
                {
                    foreach (var entry in listEntriesCall.Entries)
                    {
                        this.mapFileNameToEntries[entry.Name.ToLower(CultureInfo.CurrentCulture)] = entry;
                    }
                }

                // More entries remain: offset 0 with count 100 of total 250 requests the next page
                // from 100.
                if (listEntriesCall.Offset + listEntriesCall.Count < listEntriesCall.Total)
                {
                    ListEntriesCall newListEntriesCall = new ListEntriesCall(this.parentId, listEntriesCall.Offset + listEntriesCall.Count, -1);
                    newListEntriesCall.Callback = this.ListUploadedCallback;
                    CallManager.Instance.RequestCall(newListEntriesCall, true);
                }
                else
                {
                    // Last page: setup is done, and any uploads queued in the meantime start.
                    this.initialized = true;
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.ExecuteCall();
                    }));
                }
            }
            else
            {
                // A failed listing still marks setup done and starts uploads, with only the names
                // collected so far known for clash checks.
                this.initialized = true;
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ExecuteCall();
                }));
            }
        }

        /// <summary>
        /// Overwrite step: after the old entry is removed, the waiting create call takes the
        /// delete's place in ExecutingCalls and is sent. Its callback was already set to
        /// CreateFileCallBack in ExecuteCall.
        /// </summary>
        private void DeleteFileCallback(CloudCall call)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A result for a call that is not tracked is ignored.
                CloudCall cal = this.ExecutingCalls.FirstOrDefault(cloudCall => cloudCall == call);
                if (cal != null)
                {
                    this.ExecutingCalls.Remove(cal);
                    DeleteEntriesCall deleteFileCall = cal as DeleteEntriesCall;
                    if (deleteFileCall.Result == CallResult.Ok && !deleteFileCall.IsCanceled)
                    {
                        this.ExecutingCalls.Add(deleteFileCall.CreateFileCall);
                        CallManager.Instance.RequestCall(deleteFileCall.CreateFileCall, true);
                    }
                    else
                    {
                        // A failed or cancelled delete reports the file with no File and moves on
                        // to the next queued call.
                        this.OnFileUploaded(deleteFileCall);
                        if (this.ExecutingCalls.Count == 0 && this.Queue.Count == 0)
                        {
                            this.IsTransfering = false;
                        }
                        else
                        {
                            this.ExecuteCall();
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// A created entry gets its content uploaded, and its name goes into the map so later files
        /// with the same name count as existing.
        /// </summary>
        private void CreateFileCallBack(CloudCall call)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                CloudCall cal = this.ExecutingCalls.FirstOrDefault(cloudCall => cloudCall == call);
                if (cal != null)
                {
                    this.ExecutingCalls.Remove(cal);
                    CreateFileCall createFileCall = cal as CreateFileCall;
                    if ((createFileCall.Result == CallResult.Ok || createFileCall.Result == CallResult.Created) && !createFileCall.IsCanceled)
                    {
                        UploadFileCall uploadFileCall = new UploadFileCall(
                            createFileCall.Entry as File,
                            createFileCall.Path,
                            createFileCall.MimeType,
                            0);
                        uploadFileCall.ProgressChanged += this.UploadFileCall_ProgressChanged;
                        uploadFileCall.Callback = this.UploadFileCallback;

                        this.ExecutingCalls.Add(uploadFileCall);
                        CallManager.Instance.RequestCall(uploadFileCall, true);

                        this.mapFileNameToEntries[createFileCall.Entry.Name.ToLower(CultureInfo.CurrentCulture)] = createFileCall.Entry;
                    }
                    else
                    {
                        // A failed or cancelled create reports the file now, and the upload step
                        // is skipped.
                        this.OnFileUploaded(createFileCall);
                        if (this.ExecutingCalls.Count == 0 && this.Queue.Count == 0)
                        {
                            this.IsTransfering = false;
                        }
                        else
                        {
                            this.ExecuteCall();
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Final step: the upload leaves ExecutingCalls, its progress handler is removed, and
        /// FileUploaded reports the result before the next queued file starts.
        /// </summary>
        private void UploadFileCallback(CloudCall call)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                CloudCall cal = this.ExecutingCalls.FirstOrDefault(cloudCall => cloudCall == call);
                if (cal != null)
                {
                    this.ExecutingCalls.Remove(cal);
                    UploadFileCall uploadFileCall = call as UploadFileCall;
                    if (uploadFileCall != null)
                    {
                        uploadFileCall.ProgressChanged -= this.UploadFileCall_ProgressChanged;
                        this.OnFileUploaded(uploadFileCall);
                        this.ExecuteCall();
                    }
                }

                // Runs even when the call was not tracked, so the queue keeps moving.
                if (this.ExecutingCalls.Count == 0 && this.Queue.Count == 0)
                {
                    this.IsTransfering = false;
                }
                else
                {
                    this.ExecuteCall();
                }
            }));
        }

        /// <summary>
        /// Starts queued files one at a time. The loop keeps dequeuing while nothing is executing,
        /// so cancelled and skipped files are reported and passed over within one run.
        /// </summary>
        private void ExecuteCall()
        {
            // Nothing starts until the folder id is known and its listing has ended. Setup calls
            // this again when it ends.
            if (string.IsNullOrEmpty(this.parentId) || this.initialized != true)
            {
                return;
            }

            if (this.isExecuting)
            {
                return;
            }

            this.isExecuting = true;
            // For a queue of a cancelled file, a declined file and a new file, the first two are
            // reported and the third is sent, leaving one call executing.
            while (this.ExecutingCalls.Count < 1 && this.Queue.Count > 0)
            {
                CloudCall call = this.Queue.Dequeue();
                if (call.IsCanceled)
                {
                    this.OnFileUploaded(call);
                    if (this.ExecutingCalls.Count == 0 && this.Queue.Count == 0)
                    {
                        this.IsTransfering = false;
                    }
                    continue;
                }

                var createFileCall = call as CreateFileCall;
                bool overwrite = true;
                // Only the file-name part is compared, ignoring case, against the folder's
                // entries: a path ending in Photo.JPG matches an entry named photo.jpg.
                string fileName = Path.GetFileName(createFileCall.Path);

                Entry existingEntryByName = (from pair in this.mapFileNameToEntries
                                             where string.Equals(pair.Key, fileName, StringComparison.OrdinalIgnoreCase)
                                             select pair.Value).FirstOrDefault();

                if (existingEntryByName != null && this.AskForOverwrite != null)
                {
                    overwrite = this.AskForOverwrite(fileName);
                }

                if (overwrite)
                {
                    // The parent id is set only now, because the create was queued without one and
                    // the folder id may not have been known then.
                    createFileCall.ParentId = this.parentId;
                    createFileCall.Callback = this.CreateFileCallBack;
                    // An existing entry is deleted first; the create rides inside the delete call
                    // and is sent from DeleteFileCallback.
                    if (existingEntryByName != null)
                    {
                        DeleteEntriesCall deleteFileCall = new DeleteEntriesCall(existingEntryByName.Id)
                        {
                            CreateFileCall = createFileCall
                        };
                        deleteFileCall.Callback = this.DeleteFileCallback;

                        this.ExecutingCalls.Add(deleteFileCall);
                        CallManager.Instance.RequestCall(deleteFileCall, true);
                    }
                    else
                    {
                        this.ExecutingCalls.Add(call);
                        CallManager.Instance.RequestCall(call, true);
                    }
                }
                else
                {
                    // Declined overwrite: the file is reported with the existing entry as its
                    // result, and no call is sent.
                    createFileCall.Entry = existingEntryByName;
                    this.OnFileUploaded(createFileCall);
                    if (this.ExecutingCalls.Count == 0 && this.Queue.Count == 0)
                    {
                        this.IsTransfering = false;
                    }
                }
            }

            this.isExecuting = false;
        }

        /// <summary>
        /// Reports the progress of the single running call when it is an upload, using that call's
        /// uploaded size and file length.
        /// </summary>
        private void UploadFileCall_ProgressChanged(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var exeCall = this.ExecutingCalls.FirstOrDefault() as UploadFileCall;
                if (exeCall != null)
                {
                    ProgressChangedEventArgs progressChangedEventArgs = new ProgressChangedEventArgs(
                        exeCall.File,
                        exeCall.UploadedSize,
                        exeCall.FileLength)
                    {
                        RemainedCount = this.Queue.Union(this.ExecutingCalls).OfType<CreateFileCall>().Count(item => !item.IsCanceled) + this.ExecutingCalls.OfType<UploadFileCall>().Count(item => !item.IsCanceled),
                    };
                    this.OnProgressChanged(progressChangedEventArgs);
                }
            }));
        }

        /// <summary>
        /// Counts a failure for a cancelled call (as Unknown) or for a result other than Ok or
        /// Created, then raises FileUploaded in a form that depends on the call type.
        /// </summary>
        private void OnFileUploaded(CloudCall call)
        {
            bool error = false;
            if (call.IsCanceled)
            {
                error = true;
            }
            else
            {
                error = call.Result != CallResult.Ok && call.Result != CallResult.Created;
            }

            if (error)
            {
                this.CountFailure(call.IsCanceled ? CallResult.Unknown : call.Result);
            }

            var filesUploadedEvent = this.FileUploaded;
            if (filesUploadedEvent != null)
            {
                // A delete stands in for its create: the path comes from the create, and no File
                // is given.
                DeleteEntriesCall deleteFileCall = call as DeleteEntriesCall;
                if (deleteFileCall != null)
                {
                    filesUploadedEvent(
                        this,
                        new FileUploadedEventArgs(deleteFileCall.CreateFileCall.Path, null, error));

                    return;
                }

                CreateFileCall createFileCall = call as CreateFileCall;
                if (createFileCall != null)
                {
                    filesUploadedEvent(
                        this,
                        new FileUploadedEventArgs(createFileCall.Path, createFileCall.Entry as File, error));

                    return;
                }

                UploadFileCall uploadFileCall = call as UploadFileCall;
                if (uploadFileCall != null)
                {
                    // The reported size is written into the File as the uploaded size before
                    // handlers see it.
                    uploadFileCall.File.Size = uploadFileCall.UploadedSize;
                    filesUploadedEvent(
                        this,
                        new FileUploadedEventArgs(uploadFileCall.Path, uploadFileCall.File, error));
                }
            }
        }
    }
}
