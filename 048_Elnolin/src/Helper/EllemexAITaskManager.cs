/*
 * Uploads the selected photo items that are available on disk to a web AI service, then opens the
 * service's page in the browser for the uploaded batch. SendToEllemexAIOnline resets the per-run
 * state and checks sign-in, starts UploadFile on a worker thread, and shows a modal progress
 * dialog. UploadFile sends each file through DoUploadFile, which records the uploaded URL or a
 * per-file error. After that, StartGetImageGroupTask asks the license proxy for a group id, and
 * OpenEllemexAIOnline opens the page with that id. The upload runs off the UI thread, so all
 * dialog updates go through the WPF dispatcher. One shared instance holds the state between calls,
 * which lets TryAgain repeat the last request and Cancel reach the running upload.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using Ellemex.Framework.SmmContracts;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Ellemex.Framework.MediaLibrary.Helper;
using CymeLix.NET.AI;
using CymeLix.NET.AI.Executer;
using CymeLix.NET.NativeLayer;
using static CymeLix.NET.NativeLayer.AINativeWrapper;
using Elnolin.Properties;
using Elnolin.AIHelper;
using SASLicenseCheck;
using Ellemex.MediaLibrary;
using Elnolin.Dialogs;
using Elnolin.Resources;
using Elnolin.Sdk.Dialogs;
using Elnolin.Sdk.ViewModels;
using DataModelBase = Ellemex.Framework.Picker.DataModel.DataModelBase;
using Ellemex.Library.Helper;
using Elnolin.Sdk.Helper;
using Ellemex.Library.Extensions;
using Token = SASLicenseCheck.Token;
using System.Collections;

namespace Elnolin.Helper
{
    public class EllemexAITaskManager
    {
        /// <summary>
        /// Client id sent in the request headers of the group query; the upload URL carries its own
        /// id in its query string.
        /// </summary>
        private readonly string clientId = "YOUR_CLIENT_ID";
        /// <summary>
        /// Sign-in token fetched once per run in UploadFile and reused for every file upload and
        /// for the group query.
        /// </summary>
        private SASLicenseCheck.Token token;
        /// <summary>
        /// Photo items of the current run that are not offline; its count is also the total used in
        /// the success/fail summary.
        /// </summary>
        private List<IUIMediaItem> allFiles = new List<IUIMediaItem>();
        private UploadFileTaskExecuter uploadTaskExecuter;
        /// <summary>
        /// uploadedFilePath and uploadedFiles grow together, one entry each per successful upload,
        /// so index i in one matches index i in the other; StartGetImageGroupTask pairs them by
        /// index.
        /// </summary>
        private List<string> uploadedFilePath = new List<string>();
        private List<IUIMediaItem> uploadedFiles = new List<IUIMediaItem>();
        /// <summary>
        /// Keyed by file name plus extension, so two failed files with the same name keep only the
        /// last error.
        /// </summary>
        private IDictionary<string, string> errorItems = new Dictionary<string, string>();
        /// <summary>
        /// Byte counts for progress; uploadedSize grows by each finished file's size whether the
        /// upload succeeded or failed.
        /// </summary>
        private long totalSize = 0;
        private long uploadedSize = 0;
        private SendtoEllemexAIProgressDialog progressDialog;
        private IEnumerable selectedItems;
        private EllemexAITools ellemexAIOperation;
        /// <summary>
        /// Cleared by DoUploadFile for errors that stop the whole run (deprecated API, server busy,
        /// unauthorized).
        /// </summary>
        private bool isContinue = true;
        /// <summary>
        /// Message and status of the latest failure, reset to empty before each file so a cancelled
        /// upload leaves no message.
        /// </summary>
        private string currentError;
        private Status currentStatus;

        private CURRENTGLOBALCONFIG CurrentConfig => GlobalInitializer.CurrentConfig;

        /// <summary>
        /// Upload endpoint built on the configured AI base address, so it follows whichever server
        /// the global config points to.
        /// </summary>
        private string API_ENTRY_UPLOAD => CurrentConfig.AIBaseAddress + "api/v2/file/upload?k=YOUR_CLIENT_ID&t=upload";

        public bool IsUploadCanceled { get; set; }

        public bool IsUploadInprogress { get; set; }

        private static EllemexAITaskManager instance;

        /// <summary>
        /// Creates the shared instance on first access; every caller after that gets the same
        /// object and its state.
        /// </summary>
        public static EllemexAITaskManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EllemexAITaskManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Repeats the last request with the same items and operation; all lists are reset, so
        /// every file is uploaded again.
        /// </summary>
        public void TryAgain()
        {
            SendToEllemexAIOnline(selectedItems, ellemexAIOperation);
        }

        /// <summary>
        /// Entry point, called on the UI thread; it returns only after the progress dialog closes.
        /// </summary>
        public void SendToEllemexAIOnline(IEnumerable selectedItems, EllemexAITools ellemexAIOperation)
        {
            this.selectedItems = selectedItems;
            this.ellemexAIOperation = ellemexAIOperation;
            IsUploadCanceled = false;
            isContinue = true;

            totalSize = 0;
            uploadedSize = 0;

            allFiles.Clear();
            uploadedFilePath.Clear();
            uploadedFiles.Clear();
            errorItems.Clear();

            // OfType drops anything that is not an IUIMediaItem, and only the Photo media kind is
            // kept.
            var audios = selectedItems.OfType<IUIMediaItem>().Where(item => ((IMediaItemBase)item).MediaKind == Ellemex.Framework.SmmContracts.MediaLibrary.MediaKind.Photo);
            allFiles = audios.Where(item => !((IMediaItem)item).IsFileOffline).ToList();
            // With no online photos left, it returns silently, before the sign-in check and
            // without any dialog.
            if (allFiles.Count <= 0)
            {
                return;
            }

            // Total bytes of the run, the denominator for every progress percentage.
            totalSize = allFiles.Sum(item => ((IMediaItem)item).FileSize);

            // Initialize AI API
            var strLogPath = MHStackTrace.Instance.LogPath;
            GlobalInitializer.Initialize(new GLOBALCONFIG()
            {
                LogFolder = strLogPath,
                AutoDetectService = true
            });

            // When it's not sign in
            if (!LicenseHelper.IsSignIn())
            {
                // Without sign-in the user may open the start application, but either way nothing
                // is uploaded.
                var result = UXMessageBox.Show(((App)App.Current).FindActiveWindow(), Strings.IDS_SIGN_IN_DESCRIPTION, Sdk.Resources.Strings.IDS_APP_TITLE, Strings.IDS_ACCOUNT_HANDLING_SIGN_IN_BUTTON, MessageBoxButton.OKCancel);
                if (result == MessageBoxResult.OK)
                {
                    SolutionExplorerHelper.LaunchEllemexStart();
                }

                return;
            }

            IsUploadInprogress = true;
            progressDialog = new SendtoEllemexAIProgressDialog { Owner = App.Current.MainWindow };

            // Upload Files and Query Group Id
            Task.Run(UploadFile);
            // The upload task is started before ShowDialog because ShowDialog blocks here until
            // the dialog is closed by CloseProgressDialog or by the user.
            progressDialog.ShowDialog();
        }

        /// <summary>
        /// Worker-thread body of a run: network check, per-file upload loop, then the group query
        /// or a failure state on the dialog.
        /// </summary>
        private async void UploadFile()
        {
            // If the service is unreachable and the user has already cancelled, it only clears the
            // in-progress flag; otherwise the dialog shows the no-network state.
            if (!TestNetwork())
            {
                if (IsUploadCanceled)
                {
                    IsUploadInprogress = false;
                    return;
                }

                SetState(false, Status.NoNetwork, Strings.IDS_NO_INTERNET_CONNECTION);
                return;
            }

            token = TokenHelper.GetToken();

            foreach (var item in allFiles)
            {
                if (IsUploadCanceled)
                {
                    break;
                }

                currentError = "";
                // Awaiting the dispatcher operation makes the dialog show the current file before
                // its upload begins.
                await App.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    progressDialog.UIStatus = Status.Uploading;
                    progressDialog.CurrentItemString = Sdk.Resources.Strings.IDS_UPLOAD + " " + ((IMediaItemBase)item).Uri.LocalPath;
                }));

                // A new executer for each file, kept in a field so Cancel can stop it while it
                // runs.
                uploadTaskExecuter = new UploadFileTaskExecuter(token.szToken, ((IMediaItemBase)item).Uri.LocalPath, API_ENTRY_UPLOAD);
                uploadTaskExecuter.OnProgressChanged += UploadTaskExecuter_OnProgressChanged;
                var isSuccess = await DoUploadFile();
                // Failed files count as done too, so progress still moves past them.
                uploadedSize += ((IMediaItem)item).FileSize;
                if (isSuccess)
                {
                    uploadedFiles.Add(item);
                }
                else
                {
                    errorItems[((IMediaItem)item).FileName + ((IMediaItem)item).Extension] = currentError;
                    // Example: files of 1 MB and 3 MB with the first failing gives 1 / 4 * 100 =
                    // 25; successful files move the bar through progress events instead.
                    int progress = (int)(uploadedSize / (double)totalSize * 100);
                    SetProgress(progress);
                }

                // Errors that make retrying other files pointless end the run here with their own
                // status.
                if (!isContinue)
                {
                    SetState(false, currentStatus, currentError);
                    return;
                }
            }

            if (IsUploadCanceled)
            {
                CloseProgressDialog();
                return;
            }

            // Uploads are grouped only if at least one succeeded and every success has a URL; if
            // all recorded errors are no-internet errors, the run counts as a network failure.
            if (!uploadedFiles.IsNullOrEmpty() && uploadedFilePath.Count() == uploadedFiles.Count())
            {
                StartGetImageGroupTask();
            }
            else if (errorItems.All(item => item.Value == Strings.IDS_NO_INTERNET_CONNECTION))
            {
                SetState(false, Status.NoNetwork, Strings.IDS_NO_INTERNET_CONNECTION);
            }
            else
            {
                SetState(false, Status.UploadFailed, Resources.Strings.IDS_UPLOAD_IMAGE_FAILED);
            }

            // A Cancel that arrives during the group query closes the dialog after the query
            // returns.
            if (IsUploadCanceled)
            {
                CloseProgressDialog();
            }
        }

        /// <summary>
        /// Runs the current executer and returns true only for a successful upload with a non-empty
        /// URL; on failure it sets currentError and, for fatal cases, isContinue and currentStatus.
        /// </summary>
        private async Task<bool> DoUploadFile()
        {
            var isSuccess = false;
            if (!IsUploadCanceled)
            {
                var rel = await uploadTaskExecuter.RunAsync();
                if (rel != null)
                {
                    if (!rel.IsSuccessful)
                    {
                        // Computed on the worker thread; the short-circuit makes the blocking
                        // network probe run only for network-type failures that were not
                        // cancelled.
                        var isNetworkUp = rel.ResultType != ExecutionResultType.Cancel && !IsUploadCanceled && (rel.Step == ExecutionStep.DownloadResult || rel.InnerAITaskError?.Type == CymeLix.NET.NativeLayer.AINativeWrapper.ErrorType.Network) && TestNetwork();
                        // Awaited, so currentError and isContinue are set before UploadFile reads
                        // them.
                        await App.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (rel.InnerAITaskError.HasValue)
                            {
                                MHStackTrace.Instance.TraceMessage(rel.InnerAITaskError.Value.ToDetailString());
                            }

                            // A cancelled upload records no error message.
                            if (rel.ResultType != ExecutionResultType.Cancel && !IsUploadCanceled)
                            {
                                // The order of checks decides the message: deprecated API first,
                                // then server busy, unauthorized, network, and anything else is a
                                // generic upload failure.
                                if (rel.HasDeprecatedApi || (rel.InnerAITaskError.HasValue && rel.InnerAITaskError.Value.ToUIErrorCode() == CymeLix.NET.UIError.UIErrorCode.Deprecated))
                                {
                                    isContinue = false;
                                    currentStatus = Status.APIDeprecated;
                                    currentError = Strings.IDS_AI_SERVICES_UPDATE;
                                }
                                else if (rel.InnerAITaskError.HasValue && rel.InnerAITaskError.Value.ToUIErrorCode() == CymeLix.NET.UIError.UIErrorCode.ServerBusy)
                                {
                                    isContinue = false;
                                    currentStatus = Status.ServerBusyPaid;
                                    currentError = Strings.IDS_THANKS_FOR_YOUR_PATIENCE + " " + Strings.IDS_SERVER_IN_HIGH_DEMAND + "\r\n" + Strings.IDS_TRY_AGAIN_LATER;
                                }
                                else if (rel.InnerAITaskError?.ToUIErrorCode() == CymeLix.NET.UIError.UIErrorCode.Unauthorized)
                                {
                                    isContinue = false;
                                    currentStatus = Status.Unauthorized;
                                    currentError = Strings.IDS_SIGN_IN_DESCRIPTION;
                                }
                                else if (rel.Step == ExecutionStep.DownloadResult || rel.InnerAITaskError?.Type == CymeLix.NET.NativeLayer.AINativeWrapper.ErrorType.Network)
                                {
                                    // A network failure while the server still answers is reported
                                    // as an upload failure; otherwise it is no-internet, which
                                    // UploadFile uses to decide whether the whole run failed on
                                    // network.
                                    if (isNetworkUp)
                                    {
                                        currentError = Elnolin.Sdk.Resources.Strings.IDS_UPLOAD_FAILED;
                                    }
                                    else
                                    {
                                        currentError = Strings.IDS_NO_INTERNET_CONNECTION;
                                    }
                                }
                                else
                                {
                                    currentError = Elnolin.Sdk.Resources.Strings.IDS_UPLOAD_FAILED;
                                }
                            }
                        }));
                    }
                    else
                    {
                        if (!uploadTaskExecuter.UploadedFileUrl.IsNullOrEmpty())
                        {
                            isSuccess = true;
                            uploadedFilePath.Add(uploadTaskExecuter.UploadedFileUrl);
                        }
                        else
                        {
                            currentError = Elnolin.Sdk.Resources.Strings.IDS_UPLOAD_FAILED;
                        }
                    }
                }
                else
                {
                    currentError = Elnolin.Sdk.Resources.Strings.IDS_UPLOAD_FAILED;
                }
            }

            // Unsubscribes and clears the field so later progress events and Cancel calls no
            // longer touch this executer.
            uploadTaskExecuter.OnProgressChanged -= UploadTaskExecuter_OnProgressChanged;
            uploadTaskExecuter = null;

            return isSuccess;
        }

        /// <summary>
        /// Sends the URL, name, size and dimensions of every uploaded image in one proxy call, then
        /// on the UI thread opens the browser with the returned group id and lists any failed
        /// files.
        /// </summary>
        private void StartGetImageGroupTask()
        {
            DEFAULTREQUESTHEADERS defaultRequestHeaders = new DEFAULTREQUESTHEADERS
            {
                ClientId = clientId,
                Token = token.szToken
            };

            var imageRequestBodies = new List<IMAGEGROUPREQUESTBODY>();
            for (int i = 0; i < uploadedFiles.Count; i++)
            {
                IMAGEGROUPREQUESTBODY imageGroupRequestBody = new IMAGEGROUPREQUESTBODY
                {
                    imageUrl = uploadedFilePath[i],
                    imageName = ((IMediaItem)uploadedFiles[i]).FileName + ((IMediaItem)uploadedFiles[i]).Extension,
                    size = ((IMediaItem)uploadedFiles[i]).FileSize,
                    width = ((IMediaItem)uploadedFiles[i]).Width,
                    height = ((IMediaItem)uploadedFiles[i]).Height
                };

                imageRequestBodies.Add(imageGroupRequestBody);
            }

            var outError = new SASLicenseCheck.Error();
            if (!IsUploadCanceled)
            {
                var groupId = new StringBuilder(260);
                // Blocking native call on the worker thread; the group id is written into the
                // 260-character buffer whose capacity is passed with it.
                var isSuccess = SASLicenseCheckProxy.EllemexAI_QueryImageGroup(ref defaultRequestHeaders, imageRequestBodies.ToArray(), uploadedFiles.Count, ref outError, groupId, 260);
                // If the user cancels while the query runs, its result is discarded.
                if (!IsUploadCanceled)
                {
                    if (isSuccess && groupId.Length > 0)
                    {
                        App.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            CloseProgressDialog();
                            OpenEllemexAIOnline(groupId.ToString());
                            if (!errorItems.IsNullOrEmpty())
                            {
                                var errors = new List<ErrorItem>();
                                foreach (var item in errorItems)
                                {
                                    var errorMsg = string.Format(CultureInfo.CurrentCulture, Sdk.Resources.Strings.IDS_UPLOAD_FAILED, item.Key);
                                    errors.Add(new ErrorItem() { ErrorMessage = errorMsg });
                                }

                                var info = new StringBuilder();
                                // Example: 5 online photos with 3 uploaded gives a success count
                                // of 3 and a fail count of 2.
                                info.Append(string.Format(CultureInfo.CurrentCulture, Sdk.Resources.Strings.IDS_GERNARALERROR_SUCCESS, uploadedFiles.Count()));
                                info.Append("/ ");
                                info.Append(string.Format(CultureInfo.CurrentCulture, Sdk.Resources.Strings.IDS_GERNARALERROR_FAIL, allFiles.Count() - uploadedFiles.Count()));
                                var title = string.Format(CultureInfo.CurrentCulture, Sdk.Resources.Strings.IDS_UPLOAD_FINISHED, info);
                                GeneralErrorDialog.Show(errors, Strings.IDS_UPLOAD_FAILURE_TITLE, title, true);
                            }
                        }));
                    }
                    else
                    {
                        // Writes the proxy's error type, HTTP status and description to the log
                        // before showing the failure.
                        MHStackTrace.Instance.TraceMessage(
                                                "Error Type: " + outError.Type +
                                                ", HttpStatusCode: " + outError.HttpStatusCode +
                                                ", Description: " + outError.Description);
                        SetState(false, Status.UploadFailed, Strings.IDS_UPLOAD_IMAGE_FAILED);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sends the final state to the dialog on the UI thread; it does nothing once the dialog
        /// has been closed and cleared.
        /// </summary>
        public void SetState(bool isSucceeded, Status status, string message)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (progressDialog != null)
                {
                    progressDialog.SetState(isSucceeded, status, message);
                }
            }));
        }

        /// <summary>
        /// Starts from a default page, uses the PlatformAttribute of the chosen operation if it has
        /// one, swaps the host when the test-server setting is on, and appends the escaped group
        /// id.
        /// </summary>
        public void OpenEllemexAIOnline(string groupId)
        {
            var url = "https://ai.ellemex.com/image-upscaler";
            if (EnumAttributeHelper.TryGetAttribute(ellemexAIOperation, out PlatformAttribute actionUrl))
            {
                url = actionUrl.Value as string;
            }

            if (Properties.Settings.Default.UseTestServer)
            {
                url = url.Replace("ai.ellemex.com", "ai11.ellemex.com");
            }

            url = url + "?utm_source=NMH" + "&group_id=" + Uri.EscapeDataString(groupId ?? string.Empty);
            // Passing a URL to Process.Start opens it in the default browser.
            System.Diagnostics.Process.Start(url);
        }

        /// <summary>
        /// Sets the flag first so that the upload loop and later checks stop at their next check.
        /// </summary>
        public void Cancel()
        {
            IsUploadCanceled = true;
            // cancel async so that UI can update immediately while waiting for the operation to get cancelled
            Task.Run(
                () =>
                {
                    // Cancel task
                    if (uploadTaskExecuter != null)
                    {
                        uploadTaskExecuter.Cancel();
                    }
                });
        }

        /// <summary>
        /// Reachability probe with a 10 s timeout that bypasses the cache; any WebException,
        /// including an HTTP error status, counts as no network.
        /// </summary>
        private bool TestNetwork()
        {
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(@"https://ai.ellemex.com/"));
            httpWebRequest.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.Reload);
            httpWebRequest.Timeout = 10000;//10s
            httpWebRequest.KeepAlive = false;

            try
            {
                var httpWebResponse = httpWebRequest.GetResponse();
                if (httpWebResponse != null)
                {
                    httpWebResponse.Close();
                }
            }
            catch (WebException webException)
            {
                MHStackTrace.Instance.TraceMessage(webException.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the bytes sent of the current file to the bytes of the files already finished, so
        /// the bar covers the whole run.
        /// </summary>
        private void UploadTaskExecuter_OnProgressChanged(object sender, ExecuterEventArgs e)
        {
            int progress = (int)((e.ProgressSection.CompletedBytes + uploadedSize) / totalSize * 100d);
            SetProgress(progress);
        }

        /// <summary>
        /// Clamps the value to 100 and only ever raises it, so the bar never moves backwards when
        /// files report out of step.
        /// </summary>
        private void SetProgress(int progress)
        {
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (progressDialog != null)
                {
                    if (progress > 100)
                    {
                        progress = 100;
                    }

                    if (progress > progressDialog.Progress)
                    {
                        progressDialog.Progress = progress;
                        progressDialog.ProgressString = Strings.IDS_COMPLETED + " " + progress + "%";
                    }
                }
            }));
        }

        /// <summary>
        /// Closes the dialog on the UI thread and clears the field, which turns later SetState and
        /// SetProgress calls into no-ops.
        /// </summary>
        private void CloseProgressDialog()
        {
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (progressDialog != null)
                {
                    progressDialog.Close();
                    progressDialog = null;
                }
            }));
        }
    }
}
