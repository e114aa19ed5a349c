/*
 * A failed state that shows the localized upload failure message.
 */
using CalmeVan.Resources;

namespace CalmeVan.Dialog.AITaskProgressDialogHelper
{
    public class UploadFailedState : FailedState
    {
        public override Status Status
        {
            get { return Status.UploadFailed; }
        }

        public UploadFailedState()
        {
            Message = StringLoader.LoadString("IDS_UPLOAD_IMAGE_FAILED");
        }
    }
}
