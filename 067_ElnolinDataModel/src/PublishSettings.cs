/*
 * Groups the project type, TV format and menu template ids that are set together for publishing.
 */
using NeTargetSettingsLib;
using Elnolin.Sdk.Helper;

namespace Elnolin.DataModel
{
	public class PublishSettings
	{
		public ELLEMEX_PROJECT Project { get; set; }

		public ELLEMEX_TV_FORMAT TVFormat { get; set; }

		public PublishMenuTemplateIds MenuTemplateIds { get; set; }
	}
}
