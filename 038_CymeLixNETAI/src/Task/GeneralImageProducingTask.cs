/*
 * Creates a native general image-producing task for one image URL, with the producing type chosen
 * by the caller; subclasses such as DenoiseTask fix that type.
 */
using static CymeLix.NET.NativeLayer.AINativeWrapper;
using CymeLix.NET.Utils;

namespace CymeLix.NET.AI.Task
{
    public class GeneralImageProducingTask : BaseTask
    {
        private string _remoteFileUrl;

        public GeneralImageProducingTask(string clientId, string token, string remoteFileUrl, ImageProducingType imageProducingType) : base(clientId, token)
        {
            _taskGroup = TaskGroup.General;
            _remoteFileUrl = remoteFileUrl;

            GENERALIMAGEPRODUCINGREQUESTBODY requestBody = new GENERALIMAGEPRODUCINGREQUESTBODY();
            requestBody.Type = imageProducingType;
            requestBody.Body_ImageUrl = _remoteFileUrl;

            _taskHandle = EllemexAI_CreateGeneralImageProducingTask(ref _headers, ref requestBody);

            // Validation follows creation, and the message names the producing type.
            Utility.CheckIfPtrInvalid(_taskHandle, $"GeneralImageProducingTask Handler, type:{imageProducingType}");
        }
    }
}
