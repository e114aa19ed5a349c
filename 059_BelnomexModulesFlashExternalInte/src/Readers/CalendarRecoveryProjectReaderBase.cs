/*
 * Recovery-format counterpart of the calendar reader, whose queries use unprefixed element names
 * instead of calendar-namespace ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers 
{
	public abstract class CalendarRecoveryProjectReaderBase : RecoveryProjectReaderBase
	{
		public string[] Photos { get { return (GetProjectPhotos().Concat(GetDayContentPhotos())).Distinct().ToArray(); } }

		protected CalendarRecoveryProjectReaderBase(string document, XmlDocument xmlDocument,
			XmlNamespaceManager xmlNs) : base(document, xmlDocument, xmlNs) { }

		public virtual int Pages
		{
			get
			{
				// Counts every child node of the first months element, not only elements, so text
				// or comment children are counted too. For example, twelve month children give 12,
				// and a missing months element gives 0.
				var masterNode = _xmlDocument.SelectSingleNode("//months", _xmlnsManager);
				return (masterNode == null) ? 0 : masterNode.ChildNodes.Count;
			}
		}

		private IEnumerable<string> GetDayContentPhotos()
		{
			// An unprefixed XPath name matches only elements in no namespace.
			return GetPhotoFilenamesInNodes(_xmlDocument.SelectNodes("//photoContent", _xmlnsManager));
		}
	}
}
