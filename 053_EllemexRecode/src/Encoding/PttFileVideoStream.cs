using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Recode.CommonContracts;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// A video stream of a file; its values come from the file's stream metadata.
    /// </summary>
    public class PttFileVideoStream : PttFileItem, IVideoStream
    {
        public PttFileVideoStream(IPropertyContainer metadata, INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous, string name, bool isInterlaced, int streamIndex)
            : base(metadata, configurator, parent, previous, name)
        {
            StreamIndex = streamIndex;
            ScanType = isInterlaced || metadata.GetInt32(PropertyKeyFactory.Create(PredefinedPropertyKey.Interlaced)) != 0
                ? VideoScanType.Interlaced
                : VideoScanType.NonInterlaced;
        }

        /// <summary>
        /// The stream's place among all streams of the file.
        /// </summary>
        public int StreamIndex { get; private set; }

        public int BitRate
        {
            get { return Metadata.GetInt32(PropertyKeyFactory.Create(PredefinedPropertyKey.VideoBitrate)); }
        }

        public double FrameRate
        {
            get { return Metadata.GetDouble(PropertyKeyFactory.Create(PredefinedPropertyKey.FrameRate)); }
        }

        public Resolution VideoResolution
        {
            get
            {
                Dimension size = Metadata.GetDimension(PropertyKeyFactory.Create(PredefinedPropertyKey.SourceResolution));
                return new Resolution(size.Width, size.Height);
            }
        }

        public string Codec
        {
            get { return Metadata.GetString(PropertyKeyFactory.Create(PredefinedPropertyKey.CodecName)) ?? string.Empty; }
        }

        /// <summary>
        /// Set from the file's analysis once it is known.
        /// </summary>
        public VideoScanType ScanType { get; set; }

        /// <summary>
        /// The display aspect ratio: the stored one, else width by height times the pixel aspect
        /// ratio; 0 when unknown.
        /// </summary>
        public double AspectRatio
        {
            get
            {
                double aspect = Metadata.GetDouble(PropertyKeyFactory.Create(PredefinedPropertyKey.AspectRatio));
                if (aspect > 0)
                {
                    return aspect;
                }
                Resolution size = VideoResolution;
                if (size.Vertical == 0)
                {
                    return 0;
                }
                double par = Metadata.GetDouble(PropertyKeyFactory.Create(PredefinedPropertyKey.PixelAspectRatio));
                return (double)size.Horizontal / size.Vertical * (par > 0 ? par : 1);
            }
        }
    }
}
