using System;
using NMTTranscoderLib;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.Encoding.PTT
{
    /// <summary>
    /// The video settings of an encoder, read from and written to the video property container of
    /// the encoder's profile.
    /// </summary>
    public class PttVideoEncoder : IVideoEncoder
    {
        private readonly PttProfilePropertyWrapper _properties;

        public PttVideoEncoder(PttEncoder encoder)
        {
            Encoder = encoder;
            _properties = new PttProfilePropertyWrapper(encoder.Profile);
        }

        public PttEncoder Encoder { get; private set; }

        public bool IsFromVideoList { get; set; }

        public virtual IEncoderProperty<int> Width
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.Width"); }
        }

        public virtual IEncoderProperty<int> Height
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.Height"); }
        }

        public virtual IEncoderProperty<double> Framerate
        {
            get { return new PttDoubleProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.Framerate"); }
        }

        public virtual IEncoderProperty<VideoEncoding> Encoding
        {
            get { return new PttMp4VideoEncodingProperty(_properties, Encoder); }
        }
    }
}
