using NMTTranscoderLib;

using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding.PTT;
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// Width, height, frame rate and encoding are fixed placeholders; each get returns a new
    /// instance, so values set on them are not kept.
    /// </summary>
    internal class PttDvdVideoEncoder : PttVideoEncoder
    {
        public PttDvdVideoEncoder(PttEncoder encoder)
            : base(encoder)
        {
        }

		//always fake properties for resolution, framerate and encoding for DVD, even if encoding.QualityMode is not "test only", because Type-1-recompilation always transcodes video and does not passthrough

		/// <summary>
		/// Gets the width encoding property.
		/// </summary>
		public override IEncoderProperty<int> Width
		{
			get
			{
                return new PttEncodingPropertyFake<int>(0);
            }
		}

		/// <summary>
		/// Gets the height encoding property.
		/// </summary>
		public override IEncoderProperty<int> Height
		{
			get
			{
                return new PttEncodingPropertyFake<int>(0);
            }
		}

		/// <summary>
		/// Gets the frame encoding property.
		/// </summary>
		public override IEncoderProperty<double> Framerate
		{
			get
			{
                return new PttEncodingPropertyFake<double>(0);
            }
		}

		/// <summary>
		/// Gets the Encoding property.
		/// </summary>
		public override IEncoderProperty<VideoEncoding> Encoding
		{
			get
			{
                return new PttEncodingPropertyFake<VideoEncoding>(VideoEncoding.Mpeg2); 
            }
		}
    }
}
