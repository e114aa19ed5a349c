using System;
using NMTTranscoderLib;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.Encoding.PTT
{
    /// <summary>
    /// The video encoding of an MP4 profile: the transcoder's codec name on the video container,
    /// seen as a VideoEncoding.
    /// </summary>
    public class PttMp4VideoEncodingProperty : PttEncoderProperty<VideoEncoding>
    {
        public PttMp4VideoEncodingProperty(PttProfilePropertyWrapper propertyWrapper, PttEncoder encoder)
            : base(propertyWrapper.VideoPropertyContainer, "NMT.VideoProperty.Encoding")
        {
        }

        protected override VideoEncoding Convert(object value)
        {
            VideoEncoding encoding;
            return Enum.TryParse(System.Convert.ToString(value), true, out encoding) ? encoding : default(VideoEncoding);
        }

        protected override object ConvertBack(VideoEncoding value)
        {
            return value.ToString();
        }
    }
}
