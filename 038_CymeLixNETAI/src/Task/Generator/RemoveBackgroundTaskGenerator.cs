/*
 * Keeps the credentials, the image URL and the removal action, and builds a new
 * RemoveBackgroundTask from them on each CreateTask call.
 */
namespace CymeLix.NET.AI.Task.Generator
{
    public class RemoveBackgroundTaskGenerator : IImageTaskGenerator
    {
        private string _clientId;
        private string _token;
        private string _remoteFileUrl;
        private string _action;

        /// <summary>
        /// The action defaults to "auto", the same default that RemoveBackgroundTask uses.
        /// </summary>
        public RemoveBackgroundTaskGenerator(string clientId, string token, string remoteFileUrl = "", string action = "auto")
        {
            _clientId = clientId;
            _token = token;
            _remoteFileUrl = remoteFileUrl;
            _action = action;
        }

        public BaseTask CreateTask()
        {
            return new RemoveBackgroundTask(_clientId, _token, _remoteFileUrl, _action);
        }

        public string GetToken()
        {
            return _token;
        }

        /// <summary>
        /// Affects only tasks created after the call.
        /// </summary>
        public void UpdateRemoteImageUrl(string remoteImageUrl)
        {
            _remoteFileUrl = remoteImageUrl;
        }
    }
}
