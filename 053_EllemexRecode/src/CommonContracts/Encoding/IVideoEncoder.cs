using System;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.CommonContracts.Encoding
{
    /// <summary>
    /// The video settings of an encoder.
    /// </summary>
    public interface IVideoEncoder
    {
        IEncoderProperty<int> Width { get; }
        IEncoderProperty<int> Height { get; }
        IEncoderProperty<double> Framerate { get; }
        IEncoderProperty<VideoEncoding> Encoding { get; }
        IEncoderProperty<int> Bitrate { get; }
        IEncoderProperty<BitrateMode> BitrateMode { get; }
        IEncoderProperty<double> Quality { get; }
        IEncoderProperty<AspectSelection> AspectRatio { get; }
        IEncoderProperty<bool> SquarePixelsOnly { get; }
        IEncoderProperty<EncodingPassValues> EncodingPass { get; }
        IEncoderProperty<Deinterlacing> Deinterlacing { get; }
        IEncoderProperty<VideoSignalType> SignalType { get; }
        IEncoderProperty<int> ResizingMethod { get; }
        IEncoderProperty<AIUpscalingModel> AIUpscalingModel { get; }
        IEncoderProperty<int> AIHardwareAcceleratedLevel { get; }
        IEncoderProperty<int> AIHardwareEngine { get; }
        IEncoderProperty<int> MaxKeyframeInterval { get; }
        IEncoderProperty<int> MaxReferenceFrames { get; }
        IEncoderProperty<int> UMotionVectors { get; }
        IEncoderProperty<int> Deblocking { get; }
        IEncoderProperty<int> DeblockingStrength { get; }
        IEncoderProperty<int> FourMotionVectorsPM { get; }
        IEncoderProperty<int> BidirectPrediction { get; }
        IEncoderProperty<int> MaxConsBFrames { get; }
        IEncoderProperty<int> Cabac { get; }
        IEncoderProperty<int> WPrediction { get; }
        IEncoderProperty<int> InterlacedEnc { get; }
        IEncoderProperty<int> QuaterPixelPrecision { get; }
        IEncoderProperty<int> GMotionCompensation { get; }
        IEncoderProperty<int> Transform8x8 { get; }
        IEncoderProperty<int> PictureLevel { get; }
        IEncoderProperty<int> MacroblockLevel { get; }
        int MaxSubtitleStreamsSupported { get; }
    }
}
