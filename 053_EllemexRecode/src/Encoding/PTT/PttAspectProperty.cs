using System;
using Ellemex.Recode.CommonContracts.Encoding;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding.PTT
{
    /// <summary>
    /// The aspect selection of a video container; the source's pixel aspect ratio is handed to the
    /// transcoder beside it, inverted when the picture is turned by 90 or 270 degrees.
    /// </summary>
    public class PttAspectProperty : PttEnumProperty<AspectSelection>
    {
        public PttAspectProperty(INMProfilePropertyContainer container, string propertyName)
            : base(container, propertyName)
        {
        }

        public void SetAspectValue(double pixelAspectRatio, bool notRotated)
        {
            new PttDoubleProperty(_container, "NMT.VideoProperty.PixelAspectRatio")
                .SetValueIfSupported(notRotated ? pixelAspectRatio : 1.0 / pixelAspectRatio);
        }
    }
}
