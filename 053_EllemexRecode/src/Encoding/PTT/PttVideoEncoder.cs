using System;
using NMTTranscoderLib;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.JobManager;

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
            public IEncoderProperty<int> Bitrate
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.Bitrate"); }
        }

        public IEncoderProperty<double> Quality
        {
            get { return new PttDoubleProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.Quality"); }
        }

        public IEncoderProperty<bool> SquarePixelsOnly
        {
            get { return new PttBoolProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.SquarePixelsOnly"); }
        }

        public IEncoderProperty<int> ResizingMethod
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.ResizingMethod"); }
        }

        public IEncoderProperty<int> AIHardwareAcceleratedLevel
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.AIHardwareAcceleratedLevel"); }
        }

        public IEncoderProperty<int> AIHardwareEngine
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.AIHardwareEngine"); }
        }

        public IEncoderProperty<int> MaxKeyframeInterval
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.MaxKeyframeInterval"); }
        }

        public IEncoderProperty<int> MaxReferenceFrames
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.MaxReferenceFrames"); }
        }

        public IEncoderProperty<int> UMotionVectors
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.UMotionVectors"); }
        }

        public IEncoderProperty<int> Deblocking
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.Deblocking"); }
        }

        public IEncoderProperty<int> DeblockingStrength
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.DeblockingStrength"); }
        }

        public IEncoderProperty<int> FourMotionVectorsPM
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.FourMotionVectorsPM"); }
        }

        public IEncoderProperty<int> BidirectPrediction
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.BidirectPrediction"); }
        }

        public IEncoderProperty<int> MaxConsBFrames
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.MaxConsBFrames"); }
        }

        public IEncoderProperty<int> Cabac
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.Cabac"); }
        }

        public IEncoderProperty<int> WPrediction
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.WPrediction"); }
        }

        public IEncoderProperty<int> InterlacedEnc
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.InterlacedEnc"); }
        }

        public IEncoderProperty<int> QuaterPixelPrecision
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.QuaterPixelPrecision"); }
        }

        public IEncoderProperty<int> GMotionCompensation
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.GMotionCompensation"); }
        }

        public IEncoderProperty<int> Transform8x8
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.Transform8x8"); }
        }

        public IEncoderProperty<int> PictureLevel
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.PictureLevel"); }
        }

        public IEncoderProperty<int> MacroblockLevel
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.MacroblockLevel"); }
        }

        public IEncoderProperty<BitrateMode> BitrateMode
        {
            get { return new PttEnumProperty<BitrateMode>(_properties.VideoPropertyContainer, "NMT.VideoProperty.BitrateMode"); }
        }

        public IEncoderProperty<EncodingPassValues> EncodingPass
        {
            get { return new PttEnumProperty<EncodingPassValues>(_properties.VideoPropertyContainer, "NMT.VideoProperty.EncodingPass"); }
        }

        public IEncoderProperty<Deinterlacing> Deinterlacing
        {
            get { return new PttEnumProperty<Deinterlacing>(_properties.VideoPropertyContainer, "NMT.VideoProperty.Deinterlacing"); }
        }

        public IEncoderProperty<VideoSignalType> SignalType
        {
            get { return new PttEnumProperty<VideoSignalType>(_properties.VideoPropertyContainer, "NMT.VideoProperty.SignalType"); }
        }

        public IEncoderProperty<AIUpscalingModel> AIUpscalingModel
        {
            get { return new PttEnumProperty<AIUpscalingModel>(_properties.VideoPropertyContainer, "NMT.VideoProperty.AIUpscalingModel"); }
        }

        public IEncoderProperty<AspectSelection> AspectRatio
        {
            get { return new PttAspectProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.AspectRatio"); }
        }

        public int MaxSubtitleStreamsSupported
        {
            get { return new PttIntProperty(_properties.VideoPropertyContainer, "NMT.VideoProperty.MaxSubtitleStreams").Value; }
        }
    }
}
