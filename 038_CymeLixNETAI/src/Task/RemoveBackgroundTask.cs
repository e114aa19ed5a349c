/*
 * Creates a native background-removal task for one image URL and one action string, sent in the
 * request body with the client id and token headers.
 */
using static CymeLix.NET.NativeLayer.AINativeWrapper;
using CymeLix.NET.Utils;

namespace CymeLix.NET.AI.Task
{
    public class RemoveBackgroundTask : BaseTask
    {
        private string _remoteFileUrl;
        private string _action;

        public RemoveBackgroundTask(string clientId, string token, string remoteFileUrl, string action = "auto") : base(clientId, token)
        {
            _taskGroup = TaskGroup.RemoveBackground;
            _remoteFileUrl = remoteFileUrl;
            _action = action;

            REMOVEBACKGROUNDREQUESTBODY requestBody = new REMOVEBACKGROUNDREQUESTBODY();
            requestBody.Body_Action = _action;
            requestBody.Body_ImageUrl = _remoteFileUrl;

            _taskHandle = EllemexAI_CreateRemoveBackgroundTask(ref _headers, ref requestBody);

            // The handle is checked here and again in BaseTask.Execute.
            Utility.CheckIfPtrInvalid(_taskHandle, "RemoveBackgroundTask Handler");
        }
    }
}
