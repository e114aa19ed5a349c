/*
 * The final success step. It does no work when executed, and its status stays Successful.
 * Afterwards it notifies AITaskManager with the source image, the first downloaded image and the
 * action tag, then closes the dialog.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace CalmeVan.Dialog.AITaskProgressDialogHelper
{
    public class SuccessfulState :State
    {
        public override Status Status
        {
            get { return Status.Successful; }
        }

        protected override async Task<Status> ExecuteAsync(AITaskProgressDialog context)
        {
            return await Task.FromResult(Status);
        }
        protected override void UpdateUIAfterHandle(AITaskProgressDialog context)
        {
            // EffectedImageFilePath is null when the download list is empty, because
            // FirstOrDefault returns the default for an empty sequence.
            helper.AITaskManager.Instance.NotifyAITaskCompleted(this, new helper.AITaskManager.AITaskCompletedEventArgs()
            {
                IsSuccessful = context.ImageExecutionResult.IsSuccessful,
                SourceImageFilePath = context.LocalImageToUpload,
                EffectedImageFilePath = context.ImageExecutionResult.DownloadedImagePathList.FirstOrDefault(),
                ActionTag = context.ActionTag
            });
            context.Close();
        }
        protected override void UpdateUIBeforeHandle(AITaskProgressDialog context)
        {
        }
    }
}
