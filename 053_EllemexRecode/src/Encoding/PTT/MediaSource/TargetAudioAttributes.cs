using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Encoding.PTT.MediaSource
{
    /// <summary>
    /// The audio settings a job's output takes, read from its media source.
    /// </summary>
    public class TargetAudioAttributes : Helper.NotifyPropertyBase
    {
        public TargetAudioAttributes(IMediaSource mediaSource)
        {
            MediaSource = mediaSource;
        }

        public IMediaSource MediaSource { get; private set; }
    }
}
