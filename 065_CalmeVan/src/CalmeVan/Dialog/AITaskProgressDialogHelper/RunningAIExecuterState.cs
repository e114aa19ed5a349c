/*
 * Runs one AI image task inside the progress dialog and maps its outcome to the next dialog
 * status. ExecuteAsync first builds a task generator from the first group of UI tasks that has a
 * checked item. It then creates a SingleImageTaskExecuter once and runs it on the thread pool. It
 * logs the downloaded and failed images and sends an analytics event. Executer events update the
 * dialog's log, status text, progress and cancel availability while the task runs. An Unauthorized
 * result or disposal unsubscribes and drops the executer, so the next run builds a new one with
 * the current account token.
 */
using CalmeVan.Account;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CalmeVan.helper;
using CalmeVan.Models;
using CalmeVan.Properties;
using CymeLix.NET;
using CymeLix.NET.AI.Executer;
using CymeLix.NET.AI.Task;
using CymeLix.NET.AI.Task.Generator;
using CymeLix.NET.NativeLayer;
using CymeLix.NET.Utils;
using UIError = CymeLix.NET.UIError;
using CalmeVan.Resources;

namespace CalmeVan.Dialog.AITaskProgressDialogHelper
{
    public class RunningAIExecuterState : InProgressState
    {
        /// <summary>
        /// The dialog given at construction; event handlers and the generator builder write to it,
        /// because they get no context argument.
        /// </summary>
        private AITaskProgressDialog _context;
        /// <summary>
        /// Kept across runs, so a retry reuses the same executer until ReleaseTaskExecuter clears
        /// it.
        /// </summary>
        private SingleImageTaskExecuter _imageTaskExecuter;
        private IList<UIAITask> _uiAITasks;
        //for logging only
        private string _taskType = string.Empty;

        public override Status Status
        {
            get { return Status.RunningAIExecuter; }
        }

        public SingleImageTaskExecuter ImageTaskExecuter
        {
            get { return _imageTaskExecuter; }
            private set { _imageTaskExecuter = value; }
        }

        public RunningAIExecuterState(AITaskProgressDialog context, IList<UIAITask> uiAITasks)
        {
            _context = context;
            _uiAITasks = uiAITasks;
        }

        protected override async Task<Status> ExecuteAsync(AITaskProgressDialog context)
        {
            // The whole run happens on a thread pool thread, so AppendContent and the result
            // mapping below run off the caller's thread. HandleAsync awaits it before
            // UpdateUIAfterHandle.
            return await Task.Run(async () =>
            {
                context.AppendContent("Start the task");
                // This does nothing if an executer already exists, so on a retry only
                // PrepareForRetry below readies the existing executer.
                InitTaskExecuter(context.LocalImageToUpload);
                ImageTaskExecuter.PrepareForRetry();

                context.ImageExecutionResult = (ImageExecutionResult)await ImageTaskExecuter.RunAsync();

                context.AppendContent(string.Format("End the task, step:{0}, result type:{1}, result: {2}",
                    context.ImageExecutionResult.Step, context.ImageExecutionResult.ResultType,
                    context.ImageExecutionResult.InnerAITaskError?.ToDetailString()));

                context.AppendContent($"{context.ImageExecutionResult.DownloadedImagePathList.Count} images downloaded successfully");
                foreach (string img in context.ImageExecutionResult.DownloadedImagePathList)
                {
                    context.AppendContent($"{img}");
                }
                context.AppendContent($"Failed to download {context.ImageExecutionResult.FailedImageUrlList.Count} images");
                foreach (string img in context.ImageExecutionResult.FailedImageUrlList)
                {
                    context.AppendContent($"{img}");
                }
                SendUTMEvent(context);
                // Success and PartSuccess both count as Successful. A Failed result maps first by
                // its UI error code and then by the step where it stopped. For example, a generic
                // error while Downloading gives DownloadFailed. When InnerAITaskError is null, the
                // ?. yields null and the step mapping decides.
                switch (context.ImageExecutionResult.ResultType)
                {
                    case ExecutionResultType.Success:
                    case ExecutionResultType.PartSuccess:
                        return Status.Successful;
                    case ExecutionResultType.Failed:
                        switch (context.ImageExecutionResult.InnerAITaskError?.ToUIErrorCode())
                        {
                            case UIError.UIErrorCode.NoEnoughCredits:
                                return Status.NoEnoughCredits;
                            case UIError.UIErrorCode.Unauthorized:
                                // The executer is dropped so that the next InitTaskExecuter builds
                                // a generator holding the refreshed access token and does not
                                // reuse the old one.
                                ReleaseTaskExecuter();
                                return Status.Unauthorized;
                            case UIError.UIErrorCode.APIDeprecated:
                                return Status.APIDeprecated;
                            case UIError.UIErrorCode.ServerBusyPaid:
                                return Status.ServerBusyPaid;
                            default:
                                switch (context.ImageExecutionResult.Step)
                                {
                                    case ExecutionStep.Uploading:
                                        return Status.UploadFailed;
                                    case ExecutionStep.Downloading:
                                        return Status.DownloadFailed;
                                    default:
                                        return Status.AIExecuterFailed;
                                }
                        }
                    default:
                        return Status.AIExecuterFailed;
                }
            });
        }

        private void SendUTMEvent(AITaskProgressDialog context)
        {
            // Example value: "Task Type=RemoveBackgroundTask|Result=Success", which is split with
            // the "[|]" separator.
            string value = string.Format("Task Type={0}|Result={1}", context.ActionTag, context.ImageExecutionResult.ResultType);

            //send ga
            GAnalyticsHelper.TrackCustomData("AI Task", value, "[|]");
        }

        protected override void UpdateUIAfterHandle(AITaskProgressDialog context)
        {
            context.InProgress = false;
            // TaskSuccessful is true only when a result exists and reports success. StatusInfo is
            // cleared on success and set to the failure text otherwise.
            context.TaskSuccessful = !context.ImageExecutionResult.IsNull() && context.ImageExecutionResult.IsSuccessful;
            context.StatusInfo = context.TaskSuccessful ? string.Empty : Strings.IDS_TASK_FILED;
        }
        protected override void UpdateUIBeforeHandle(AITaskProgressDialog context)
        {
            base.UpdateUIBeforeHandle(context);
            // Clears the txt control, so log lines from a previous run do not mix with this one,
            // and resets failure parameters left from an earlier failed state.
            context.txt.Text = string.Empty;
            context.TaskSuccessful = true;
            context.StatusInfo = Strings.IDS_PROCESSING;
            context.FailedStateParameters.Reset();
        }

        public override Task<Status> RunCancelAsync(AITaskProgressDialog context)
        {
            // The ?. covers cancelling before the executer is created or after it has been
            // released.
            ImageTaskExecuter?.Cancel();
            return base.RunCancelAsync(context);
        }

        #region Private helper methods

        /// <summary>
        /// Returns null when the account token is invalid, when no task is checked, or when the
        /// chosen group matches none of the three cases. The caller still passes that null on to
        /// the executer.
        /// </summary>
        private ITaskGenerator CreateAITaskGenerator(IList<UIAITask> uiAITasks)
        {
            ITaskGenerator taskGenerator = null;

            if (!AccountManager.Instance.Token.IsValid())
            {
                return taskGenerator;
            }

            // GroupBy keeps the order in which each group key first appears, so the first group in
            // list order with any checked task wins and checked tasks in later groups are ignored.
            // For example, with tasks in BG_REMOVAL (unchecked), IMAGE_FIX (checked) and
            // IMAGE_DENOISE (checked), IMAGE_FIX is chosen.
            var groups = uiAITasks.GroupBy((task) =>
            {
                return task.Group;
            });

            IGrouping<TaskGroup, UIAITask> checkedGroup = null;
            foreach (var group in groups)
            {
                if (group.Any(task => task.IsChecked))
                {
                    checkedGroup = group;
                    break;
                }
            }

            if (checkedGroup == null)
            {
                return taskGenerator;
            }
            switch (checkedGroup.Key)
            {
                case TaskGroup.BG_REMOVAL:
                    taskGenerator = new RemoveBackgroundTaskGenerator(AITaskManager.Instance.ClientId, AccountManager.Instance.Token.AccessToken, string.Empty, "auto");
                    // ActionTag is appended to, not assigned. It later feeds the analytics value
                    // and the completion notification.
                    _context.ActionTag += "RemoveBackgroundTask";
                    //for logging only
                    _taskType = "rembg";
                    break;
                case TaskGroup.IMAGE_DENOISE:
                    taskGenerator = new DenoiseTaskGenerator(AITaskManager.Instance.ClientId, AccountManager.Instance.Token.AccessToken, string.Empty);
                    _context.ActionTag += "DenoiseTask";
                    //for logging only
                    _taskType = "imgsr_dn";
                    break;
                case TaskGroup.IMAGE_FIX:
                    _context.ActionTag += "RestorationTask";
                    List<string> actions = new List<string>();
                    // Only checked tasks with a non-empty Action take part. For example, checked
                    // actions "a" and "b" give the actions list [a, b] and add
                    // "RestorationTask_a_b" to ActionTag.
                    checkedGroup.Where((task) => task.IsChecked).ToList().ForEach((task) => 
                        {
                            if (string.IsNullOrEmpty(task.Action))
                                return;

                            actions.Add(task.Action);
                            _context.ActionTag += $"_{task.Action}";
                        });

                    taskGenerator = new RestorationTaskGenerator(AITaskManager.Instance.ClientId, AccountManager.Instance.Token.AccessToken, actions, string.Empty);
                    //for logging only
                    _taskType = "imgfix";
                    break;
            }
            return taskGenerator;
        }

        private void InitTaskExecuter(string localImageToUpload)
        {
            if (ImageTaskExecuter != null)
                return;

            // The generator must be built before the next line, because building it sets
            // _taskType, which AddTaskTypeToUploadUrl reads while the constructor arguments are
            // evaluated.
            var taskGenerator = CreateAITaskGenerator(_uiAITasks);
            ImageTaskExecuter = new SingleImageTaskExecuter(taskGenerator as IImageTaskGenerator, localImageToUpload, AddTaskTypeToUploadUrl(AITaskManager.Instance.UploadApiAddress), CommonSettings.EllemexLocalAppDataFolder);
            // Each subscription here has a matching removal in ReleaseTaskExecuter.
            ImageTaskExecuter.OnStepChanged += BaseTaskExecuter_OnStepChanged;
            ImageTaskExecuter.OnTaskStatusChanged += ImageTaskExecuter_OnTaskStatusChanged;
            ImageTaskExecuter.OnProgressChanged += ImageTaskExecuter_OnProgressChanged;
        }

        private void ReleaseTaskExecuter()
        {
            if (ImageTaskExecuter == null)
                return;

            ImageTaskExecuter.OnStepChanged -= BaseTaskExecuter_OnStepChanged;
            ImageTaskExecuter.OnTaskStatusChanged -= ImageTaskExecuter_OnTaskStatusChanged;
            ImageTaskExecuter.OnProgressChanged -= ImageTaskExecuter_OnProgressChanged;
            ImageTaskExecuter = null;
        }

        /// <summary>
        /// Adds "&amp;k=" plus the task type, so the upload address must already hold a query
        /// string. With _taskType "rembg" the result is address + "&amp;k=rembg". An empty type
        /// leaves the address unchanged.
        /// </summary>
        private string AddTaskTypeToUploadUrl(string uploadUrl)
        {
            //for logging only
            string upUrl = uploadUrl;
            if (!string.IsNullOrEmpty(_taskType))
            {
                upUrl = uploadUrl + "&k=" + _taskType;
            }
            return upUrl;
        }
        #endregion

        #region Event handler
        private void ImageTaskExecuter_OnProgressChanged(object sender, ExecuterEventArgs e)
        {
            _context.AppendContent(string.Format("Step: {0}, Progress:{1}",
                e.ExecutionStep, e.ProgressSection));

            //show progress bar
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only this assignment is posted to the application dispatcher, because the
                // executer raises this event while running inside Task.Run.
                _context.Progress = (e.ProgressSection.CompletedBytes / e.ProgressSection.TotalBytes) * 100d; // Percentage, for example 0.01 ~ 100
            }));
        }
        private void BaseTaskExecuter_OnStepChanged(object sender, ExecuterEventArgs e)
        {
            _context.AppendContent(string.Format("Step: {0}",
                e.ExecutionStep));

            switch (e.ExecutionStep)
            {
                case ExecutionStep.Uploading:
                    _context.StatusInfo = StringLoader.LoadString("IDS_UPLOADING_IMAGE");
                    break;
                case ExecutionStep.Downloading:
                    _context.StatusInfo = StringLoader.LoadString("IDS_DOWNLOADING_IMAGE");
                    break;
            }
            // Cancel stays available in every step except Downloading.
            _context.IsCancelAvailable = (e.ExecutionStep != ExecutionStep.Downloading);
        }
        private void ImageTaskExecuter_OnTaskStatusChanged(object sender, TaskStatusEventArgs e)
        {
            _context.AppendContent(string.Format("Task id:{0}, status: {1}, progress:{2}",
                e.TaskId, e.DefaultTaskResult?.Status, e.DefaultTaskResult?.Progress));

            // The log line above runs first, so a status change without a result is still logged
            // before the early return.
            if (e.DefaultTaskResult == null)
                return;

            switch (e.DefaultTaskResult.Status)
            {
                case CymeLix.NET.AI.Task.TaskStatus.Status.PENDING:
                    // The placeholder is replaced in the loaded string. For example, PendingCount
                    // 3 turns "[PENDING_COUNT]" into "(3)".
                    _context.StatusInfo = StringLoader.LoadString("IDS_PROCESS_TASK_PENDING").Replace("[PENDING_COUNT]", $"({e.DefaultTaskResult.PendingCount})");
                    break;
                case CymeLix.NET.AI.Task.TaskStatus.Status.PROCESSING:
                    _context.StatusInfo = StringLoader.LoadString("IDS_PROCESS_IMAGE_PERCENTAGE").Replace("[PERCENTAGE]", $"{e.DefaultTaskResult.Progress}");
                    break;
            }
        }


        #endregion

        /// <summary>
        /// Dispose(true) reaches this method, which unsubscribes the handlers so the executer no
        /// longer holds references back into this state and its dialog.
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
            ReleaseTaskExecuter();
        }
    }
}
