/*
 * Sends one share. The constructor gathers the distinct local files of the chosen library items,
 * and Send uploads each one through the cloud file manager. FileManager_FileUploaded counts the
 * upload results, and once the last one arrives it creates a share of the uploaded names;
 * OnShareCreated then mails that share's link to the receivers. Every server reply is moved onto
 * the file manager's dispatcher before it is handled, and Finish ends the run by setting IsSending
 * and raising ShareSent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Ellemex.Library;
using Elnolin.Sdk.Helper.BackItUp;
using Elnolin.Sdk.Resources;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// One share being sent ("Send it"): the chosen library items are uploaded to the cloud folder of
    /// the application, a share of them is created and its link is mailed to the receivers.
    /// IsSending is null until Send, true while sending, false once the share was sent (ShareSent).
    /// The share being edited is ShareView.
    /// </summary>
    public class BIUShareViewModel : NotifyPropertyChangedImplementation
    {
        /// <summary>
        /// This folder prefix is put before each uploaded file name when the share is created.
        /// </summary>
        private const string CloudFolderName = "Media Home";

        private readonly List<string> localPaths;
        private readonly Func<bool> transcode;
        private readonly List<string> uploadedNames = new List<string>();
        private readonly GenericCommand sendCommand;
        private bool? isSending;
        private bool showShareInfo;
        private string subject;
        private string message;
        private string shareId;
        private int pendingUploads;

        public BIUShareViewModel(IEnumerable items, ShareKind shareKind, Func<bool> transcode)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            Sharekind = shareKind;
            this.transcode = transcode;
            // Only LibraryItemViewModel items with a file URI count, and paths are compared
            // ignoring case, so A.jpg and a.JPG in the same folder become a single upload.
            localPaths = items.OfType<LibraryItemViewModel>()
                .Where(item => item.Uri != null && item.Uri.IsFile)
                .Select(item => item.Uri.LocalPath)
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();
            Receivers = new ObservableCollection<string>();
            // Adding or removing a receiver makes WPF ask SendCommand again whether it can run.
            Receivers.CollectionChanged += (sender, e) => CommandManager.InvalidateRequerySuggested();
            sendCommand = new GenericCommand(parameter => Send())
            {
                CanExecuteCallback = parameter => IsSending == null && Receivers.Count > 0 && localPaths.Count > 0,
            };
        }

        /// <summary>
        /// Raised once the share was mailed, or when sending failed (IsSending is then null).
        /// </summary>
        public event EventHandler ShareSent;

        /// <summary>
        /// The share the share dialog shows; null when none is open.
        /// </summary>
        public static BIUShareViewModel ShareView { get; set; }

        /// <summary>
        /// Sharing needs a signed-in cloud account.
        /// </summary>
        public static bool IsEnabled
        {
            get { return CallManager.Instance.IsAuthorized; }
        }

        /// <summary>
        /// The user asked not to see the share information again.
        /// </summary>
        public static bool SuppressShareInfoAlways { get; set; }

        public ShareKind Sharekind { get; private set; }

        public IMainViewModel MainView
        {
            get { return CompositionHelper.Default.Container.GetExportedValue<IMainViewModel>(); }
        }

        public ObservableCollection<string> Receivers { get; private set; }

        public ICommand SendCommand
        {
            get { return sendCommand; }
        }

        public bool? IsSending
        {
            get { return isSending; }
            private set
            {
                isSending = value;
                ReportPropertyChanged("IsSending");
                // The requery after every change turns the send button off while sending and back
                // on after a failure.
                CommandManager.InvalidateRequerySuggested();
            }
        }

        public bool ShowShareInfo
        {
            get { return showShareInfo; }
            set
            {
                showShareInfo = value;
                ReportPropertyChanged("ShowShareInfo");
            }
        }

        public string Subject
        {
            get { return subject; }
            set
            {
                subject = value;
                ReportPropertyChanged("Subject");
            }
        }

        public string Message
        {
            get { return message; }
            set
            {
                message = value;
                ReportPropertyChanged("Message");
            }
        }

        /// <summary>
        /// Sends the share again (after signing in).
        /// </summary>
        public void Resend()
        {
            // While a run is going on, Resend does nothing; after a success (false) or a failure
            // (null), it clears the state and sends all files again.
            if (IsSending != true)
            {
                IsSending = null;
                Send();
            }
        }

        /// <summary>
        /// Deletes the share on the server, if one was created.
        /// </summary>
        public void DeleteShare()
        {
            if (!string.IsNullOrEmpty(shareId))
            {
                CallManager.Instance.QueueCall(new DeleteShareCall(shareId));
                shareId = null;
            }
        }

        /// <summary>
        /// Stops listening to the uploads; the dialog's share is gone.
        /// </summary>
        public void Close()
        {
            // Unsubscribing here means a run that is still uploading never reaches Finish.
            CallManager.Instance.FileManager.FileUploaded -= FileManager_FileUploaded;
            if (ShareView == this)
            {
                ShareView = null;
            }
        }

        private void Send()
        {
            // Returns without touching IsSending, so a signed-out user can still send later
            // through Resend.
            if (!CallManager.Instance.IsAuthorized || localPaths.Count == 0)
            {
                return;
            }

            // The videos are converted first where the caller asks for it; a refusal stops here.
            if (transcode != null && !transcode())
            {
                return;
            }

            IsSending = true;
            uploadedNames.Clear();
            // There is one pending upload per distinct path, and the handler counts these down to
            // zero.
            pendingUploads = localPaths.Count;
            var fileManager = CallManager.Instance.FileManager;
            fileManager.FileUploaded += FileManager_FileUploaded;
            foreach (var path in localPaths)
            {
                var info = new FileInfo(path);
                // A missing file is announced with length 0 and the current time in place of its
                // own size and write time.
                fileManager.UploadFile(path, GetMimeType(path), info.Exists ? info.Length : 0, info.Exists ? info.LastWriteTime : DateTime.Now);
            }
        }

        private void FileManager_FileUploaded(object sender, FileUploadedEventArgs e)
        {
            // The file manager reports every upload, including those of other callers; only this
            // share's paths are counted, ignoring case as in the constructor.
            if (!localPaths.Contains(e.Path, StringComparer.OrdinalIgnoreCase))
            {
                return;
            }

            // A failed upload still counts down below but adds no name to the share.
            if (!e.Failed && e.File != null)
            {
                uploadedNames.Add(CloudFolderName + "/" + e.File.Name);
            }

            // Example: three paths give pendingUploads 3, and the third result brings it to 0; the
            // share is then built from whichever names succeeded, say two of the three.
            if (--pendingUploads > 0)
            {
                return;
            }

            CallManager.Instance.FileManager.FileUploaded -= FileManager_FileUploaded;
            if (uploadedNames.Count == 0)
            {
                // If nothing was uploaded, no share is created and the run ends as failed, so
                // IsSending goes back to null.
                Finish(false);
                return;
            }

            var createShareCall = new CreateShareCall(uploadedNames.ToList());
            // The reply may come on another thread, so it is handed to the file manager's
            // dispatcher, and properties and events then change on that thread.
            createShareCall.Callback = call => CallManager.Instance.FileManager.Dispatcher.BeginInvoke(new Action(() => OnShareCreated((CreateShareCall)call)));
            CallManager.Instance.QueueCall(createShareCall);
        }

        private void OnShareCreated(CreateShareCall call)
        {
            // && binds tighter than ||, so the share counts as failed if its result is neither Ok
            // nor Created, or if it carries no file.
            if (call.Result != CallResult.Ok && call.Result != CallResult.Created || call.File == null)
            {
                Finish(false);
                return;
            }

            shareId = call.File.Id;
            var link = call.File.View ?? call.File.Download;
            // The view link is mailed if there is one, else the download link, else an empty link;
            // a null Subject falls back to the localized title string, while an empty one is kept.
            var mailCall = new MailShareCall(link == null ? string.Empty : link.ToString(), Subject ?? Strings.IDS_SEND_IT_TITLE, Message, Receivers.ToList());
            mailCall.Callback = mailed => CallManager.Instance.FileManager.Dispatcher.BeginInvoke(new Action(() => Finish(mailed.Result == CallResult.Ok || mailed.Result == CallResult.Created)));
            CallManager.Instance.QueueCall(mailCall);
        }

        private void Finish(bool sent)
        {
            // Success leaves IsSending false, which keeps SendCommand off; failure resets it to
            // null so the user can send again. ShareSent is raised in both cases.
            IsSending = sent ? (bool?)false : null;
            var handler = ShareSent;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private static string GetMimeType(string path)
        {
            // Lower-casing makes .JPG map to image/jpeg just like .jpg; a path with no extension
            // or an unlisted one gets application/octet-stream.
            switch ((Path.GetExtension(path) ?? string.Empty).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return "image/jpeg";
                case ".png":
                    return "image/png";
                case ".gif":
                    return "image/gif";
                case ".bmp":
                    return "image/bmp";
                case ".mp3":
                    return "audio/mpeg";
                case ".wma":
                    return "audio/x-ms-wma";
                case ".mp4":
                    return "video/mp4";
                case ".wmv":
                    return "video/x-ms-wmv";
                case ".avi":
                    return "video/x-msvideo";
                default:
                    return "application/octet-stream";
            }
        }
    }
}
