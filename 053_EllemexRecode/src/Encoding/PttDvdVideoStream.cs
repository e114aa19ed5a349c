/*
 * Exposes a DVD video stream's properties by reading metadata values from the item's transcoder
 * configurator on every access; nothing is cached. The scan type comes from an interlaced flag and
 * the aspect ratio from separate X and Y values. The license limitation is always the DVD movie
 * encoding one.
 */
#region Using Statements


using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding.PTT;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Metadata;
using NMTTranscoderLib;
using Ellemex.License;

#endregion

namespace Ellemex.Recode.Encoding
{
    internal class PttDvdVideoStream: PttDvdItem, IVideoStream
    {
        #region Constructors

        public PttDvdVideoStream(INMTranscoderItemConfigurator _configurator, PttItem parent, PttItem previous) : base (_configurator, parent, previous)
        {
        }

        #endregion

        #region IVideoStream Members

        public int BitRate
        {
            get
            {
                // Read fresh from the metadata on each call.
                return MetadataHelper.GetMetaInfoIntValue(PttConfigurator, "DvdItem.MetaData.Video.BitRate");
            }
        }

        /// <summary>
        /// Gets the frame rate.
        /// </summary>
        /// <value>The frame rate.</value>
        public double FrameRate
        {
            get
            {
                return (MetadataHelper.GetMetaInfoDoubleValue(PttConfigurator, "DvdItem.MetaData.Video.FrameRate"));
            }
        }

        /// <summary>
        /// Gets the video resolution.
        /// </summary>
        /// <value>The video resolution.</value>
        public Resolution VideoResolution
        {
            get
            {
                // Width and height are two separate metadata reads combined into a new Resolution
                // each time.
                return new Resolution(MetadataHelper.GetMetaInfoIntValue(PttConfigurator, "DvdItem.MetaData.Video.Width"), MetadataHelper.GetMetaInfoIntValue(PttConfigurator, "DvdItem.MetaData.Video.Height"));
            }
        }

        public string Codec
        {
            get
            {
                return MetadataHelper.GetMetaInfoStringValue(PttConfigurator, "DvdItem.MetaData.Video.Codec");
            }
        }

        public VideoScanType ScanType
        {
            get
            {
                // Only 0 counts as progressive; any other value, negative ones included, is
                // reported as interlaced.
                if (MetadataHelper.GetMetaInfoIntValue(PttConfigurator, "DvdItem.MetaData.Video.Interlaced") == 0)
                {
                    return VideoScanType.Progressive;
                }
                
                return VideoScanType.Interlaced;
            }
        }

        public LicenseLimitationId LicenseLimitation
        {
            get 
            {
                // Constant for every DVD video stream, whatever its metadata says.
                return LicenseLimitationId.DvdMovieEncoding;
            }
        }

        public double AspectRatio
        {
            get
            {
                // The integers are stored as doubles so that the division below is floating-point:
                // X 16 and Y 9 give about 1.778 rather than 1.
                double aspectX = MetadataHelper.GetMetaInfoIntValue(PttConfigurator, "DvdItem.MetaData.Video.AspectX");
                double aspectY = MetadataHelper.GetMetaInfoIntValue(PttConfigurator, "DvdItem.MetaData.Video.AspectY");
                // A zero Y returns 0 instead of infinity; SetCorrectedResolution treats 0 as "no
                // aspect" and falls back to the pixel ratio.
                if ( aspectY == 0 )
                {
                    return 0;
                }
                return aspectX / aspectY;

            }
        }
        #endregion
    }
}
