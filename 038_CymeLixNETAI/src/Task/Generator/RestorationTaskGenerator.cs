/*
 * Keeps the credentials, the image URL and a list of restoration actions, and builds a new
 * RestorationTask from them on each CreateTask call.
 */
using CymeLix.NET.AI.Task;
using System.Collections.Generic;

namespace CymeLix.NET.AI.Task.Generator
{
    public class RestorationTaskGenerator : IImageTaskGenerator
    {
        private string _clientId;
        private string _token;
        private string _remoteFileUrl;
        private IList<string> _actions;

        public RestorationTaskGenerator(string clientId, string token, IList<string> actions, string remoteFileUrl = "")
        {
            _clientId = clientId;
            _token = token;
            _remoteFileUrl = remoteFileUrl;
            // Stores the caller's list reference, so changes to that list before CreateTask reach
            // the task.
            _actions = actions;
        }

        public BaseTask CreateTask()
        {
            return new RestorationTask(_clientId, _token, _remoteFileUrl, _actions);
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
