/*
 * A DVD category node whose DvdCategoryType, such as main movies, menus or extras, is fixed by the
 * constructor and read-only afterwards.
 */
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Encoding {
	internal class PttDvdCategory : PttDvdItem, IDvdCategory {
		public PttDvdCategory(NMTTranscoderLib.INMTranscoderItemConfigurator _configurator, PttItem parent, PttItem previous, DvdCategoryType type) 
			: base(_configurator, parent, previous) {
				Type = type;
		}
		public DvdCategoryType Type { get; private set;  }

	}
}
