/*
 * A multi-angle DVD title node that only adds the IMultiAngleTitle interface to PttDvdItem.
 */
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Encoding {
	internal class PttDvdMultiAngleTitle : PttDvdItem, IMultiAngleTitle {
		public PttDvdMultiAngleTitle(NMTTranscoderLib.INMTranscoderItemConfigurator _configurator, PttItem parent, PttItem previous) 
			: base(_configurator, parent, previous) {
		}
	}
}
