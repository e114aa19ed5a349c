/*
 * Keeps the credentials, the audio URL and the subtitle settings so that CreateTask can build a
 * new SubtitleTask on each call. Unlike the image generators, it implements ITaskGenerator and
 * updates its URL through UpdateRemoteAudioUrl.
 */
namespace CymeLix.NET.AI.Task.Generator
{
    public class SubtitleTaskGenerator : ITaskGenerator
    {
        private string _clientId;
        private string _token;
        private string _remoteFileUrl;
        private string _format;
        private string _language;
        private string _translate;
        private int _pid;
        private int _rate;
        private int _duration;

        public SubtitleTaskGenerator(string clientId, string token, string format, string language, string translate, int pid, int rate, int duration,
            string remoteFileUrl = "")
        {
            _clientId = clientId;
            _token = token;
            _remoteFileUrl = remoteFileUrl;
            _format = format;
            _language = language;
            _translate = translate;
            _pid = pid;
            _rate = rate;
            _duration = duration;
        }

        public BaseTask CreateTask()
        {
            // The URL goes last here to match SubtitleTask's parameter order, where it is the
            // optional parameter.
            return new SubtitleTask(_clientId, _token, _format, _language, _translate, _pid, _rate, _duration, _remoteFileUrl);
        }
        
        public string GetToken()
        {
            return _token;
        }

        /// <summary>
        /// Only tasks created after this call use the new URL.
        /// </summary>
        public void UpdateRemoteAudioUrl(string remoteAudioUrl)
        {
            _remoteFileUrl = remoteAudioUrl;
        }
    }
}
