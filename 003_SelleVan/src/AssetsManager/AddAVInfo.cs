namespace SelleVan.AssetsManager
{
    /// <summary>
    /// Extra information used when a media file is added, such as the audio stream to use.
    /// </summary>
    public sealed class AddAVInfo
    {
        private int _audioStreamId;

        public AddAVInfo()
        {
            _audioStreamId = -1;
        }

        /// <summary>
        /// Ids below 128 are treated as not given and stored as -1, the same as the default
        /// constructor; for example 5 gives -1, while 130 is kept.
        /// </summary>
        public AddAVInfo(int audioStreamId)
        {
            if (audioStreamId < 128)
                _audioStreamId = -1;
            else
                _audioStreamId = audioStreamId;
        }

        internal int AudioStreamId
        {
            get { return _audioStreamId; }
        }
    }
}
