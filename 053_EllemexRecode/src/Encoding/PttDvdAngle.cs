/*
 * A DVD angle node in the transcoder item tree. It gets its automatic crop by passing itself to
 * the static crop-detection helper on PttDvdTitle.
 */
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Encoding {
	internal class PttDvdAngle : PttDvdStreamContainer, IDvdAngle {
		public PttDvdAngle(NMTTranscoderLib.INMTranscoderItemConfigurator configurator, PttItem parent, PttItem previous) 
			: base(configurator, parent, previous) {
		}

		public override CropRect GetAutoDetectedCrop() {
			return PttDvdTitle.GetVideoAutoDetectedCrop(this);
		}
	}
}
