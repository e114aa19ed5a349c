/*
 * Keeps the client id, token and image URL so that CreateTask can build a fresh DenoiseTask on
 * each call.
 */
namespace CymeLix.NET.AI.Task.Generator
{
    public class DenoiseTaskGenerator : IImageTaskGenerator
    {
        private string _clientId;
        private string _token;
        private string _remoteFileUrl;

        public DenoiseTaskGenerator(string clientId, string token, string remoteFileUrl = "")
        {
            _clientId = clientId;
            _token = token;
            _remoteFileUrl = remoteFileUrl;
        }

        public BaseTask CreateTask()
        {
            return new DenoiseTask(_clientId, _token, _remoteFileUrl);
        }

        public string GetToken()
        {
            return _token;
        }

        /// <summary>
        /// Only later CreateTask calls see the new URL; tasks already built keep theirs.
        /// </summary>
        public void UpdateRemoteImageUrl(string remoteImageUrl)
        {
            _remoteFileUrl = remoteImageUrl;
        }
    }
}
