using Ellemex.Recode.CommonContracts;
using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// One angle of a multi-angle Blu-ray title; its parent is the <see cref="PttBdItem"/>.
    /// </summary>
    internal class PttBdAngle : PttBdTitle
    {
        public PttBdAngle(INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous, int internalIndex)
            : base(configurator, parent, previous, internalIndex)
        {
        }

        public override CropRect GetAutoDetectedCrop()
        {
            PttBdItem title = Parent as PttBdItem;
            this.GetTitleCropping(title != null ? title.InternalIndex : 0, this.InternalIndex);
            return this._originalCropRect ?? new CropRect();
        }
    }
}
