// Stand-in for the NMT transcoder COM library: a generic profile. It has a general container, a
// video container (listing the encodings the transcoder encodes) unless the type is an audio type
// ("NMT.ProfileType.Audio."), and one audio container per stream, made as they are asked for up to
// the stand-in's limit of 8 streams.
using System;
using System.Collections.Generic;

namespace NMTTranscoderLib
{
    internal class NMTranscoderProfileGeneric : INMTranscoderProfileGeneric
    {
        internal const int MaxStreams = 8;

        private readonly NMProfilePropertyContainer _video;
        private readonly List<NMProfilePropertyContainer> _audio = new List<NMProfilePropertyContainer>();

        public NMTranscoderProfileGeneric(string type)
        {
            ProfileType = type;
            bool audioOnly = type.StartsWith("NMT.ProfileType.Audio.", StringComparison.Ordinal);
            PropertyContainer = new NMProfilePropertyContainer("NMT.GeneralProperty.");
            PropertyContainer.Set("NMT.GeneralProperty.MaxAudioStreams", audioOnly ? 1 : MaxStreams);
            if (!audioOnly)
            {
                _video = new NMProfilePropertyContainer("NMT.VideoProperty.");
                _video.Set("NMT.VideoProperty.MaxSubtitleStreams", MaxStreams);
                _video.SetList("NMT.VideoProperty.Encoding", NMTranscoder.VideoEncodings);
            }
        }

        public string ProfileType { get; private set; }

        public NMProfilePropertyContainer PropertyContainer { get; private set; }

        INMProfilePropertyContainer INMTranscoderProfileGeneric.PropertyContainer
        {
            get { return PropertyContainer; }
        }

        public INMProfilePropertyContainer get_VideoPropertyContainer(int index)
        {
            if (_video == null || index != 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            return _video;
        }

        public INMProfilePropertyContainer get_AudioPropertyContainer(int index)
        {
            int max = (int)PropertyContainer.get_PropertyValue("NMT.GeneralProperty.MaxAudioStreams");
            if (index < 0 || index >= max)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            while (_audio.Count <= index)
            {
                _audio.Add(new NMProfilePropertyContainer("NMT.AudioProperty."));
            }
            return _audio[index];
        }
    }
}
