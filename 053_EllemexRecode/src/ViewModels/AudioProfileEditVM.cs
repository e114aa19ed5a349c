using System;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Helper;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.ViewModels
{
    /// <summary>
    /// One audio stream of a job in the stream list: the stream, the audio encoder it is encoded
    /// with (null where streams can't be edited one by one, as on DVDs), and whether its settings
    /// are shown expanded.
    /// </summary>
    public class AudioProfileEditVM : NotifyPropertyBase
    {
        private bool _isAudioEditingExpanded;

        public AudioProfileEditVM(MediaContentJobVM jobViewModel, IAudioEncoder encoder, IAudioStream stream, bool disableSyncControls)
        {
            JobViewModel = jobViewModel;
            Encoder = encoder;
            AudioStream = new AudioStreamItem(stream);
            DisableSyncControls = disableSyncControls;
        }

        public MediaContentJobVM JobViewModel { get; private set; }

        public IAudioEncoder Encoder { get; private set; }

        public AudioStreamItem AudioStream { get; private set; }

        /// <summary>The audio/video sync settings can't be changed (an audio job with one stream).</summary>
        public bool DisableSyncControls { get; private set; }

        public bool IsAudioEditingExpanded
        {
            get { return _isAudioEditingExpanded; }
            set { UpdateNotifyableProperty(ref _isAudioEditingExpanded, value, "IsAudioEditingExpanded"); }
        }

        /// <summary>
        /// The stream of a row in the audio stream list.
        /// </summary>
        public class AudioStreamItem
        {
            public AudioStreamItem(IAudioStream stream)
            {
                Stream = stream;
            }

            public IAudioStream Stream { get; private set; }
        }
    }
}
