/*
 * Data holders for publish menu templates: three template ids distinguished by aspect ratio and
 * definition, and a single id paired with its aspect ratio.
 */
using ACMELib;

namespace Elnolin.DataModel
{
	public class PublishMenuTemplateIds
	{
		public _ACMEGUIDplusVariant Id16By9HD { get; set; }

		public _ACMEGUIDplusVariant Id16By9SD { get; set; }

		public _ACMEGUIDplusVariant Id4By3SD { get; set; }
	}

	public class PublishMenuTemplate
	{
		public _ACMEGUIDplusVariant Id { get; set; }

		public NEE.TLAspectRatio AspectRatio { get; set; }
	}
}
