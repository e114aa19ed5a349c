/*
 * Reader for gifting documents rooted at gifting:gift. Unlike the calendar readers, it reports
 * only project-level photos and has no page count.
 */
using System.Linq;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
	public class GiftingProjectReader : ProjectReaderBase, IProjectReader
	{
		/// <summary>
		/// Repeated filenames are dropped before the array is built.
		/// </summary>
		public string[] Photos { get { return (GetProjectPhotos()).Distinct().ToArray(); } }

		public GiftingProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
			: base (document, xmlDocument, xmlNs) { }

		protected override XmlElement GetProjectElement()
		{
			return _xmlDocument.SelectSingleNode("gifting:gift", _xmlnsManager) as XmlElement;
		}

		protected override XmlElement GetStateElement()
		{
			return _xmlDocument.SelectSingleNode("gifting:gift/gifting:state", _xmlnsManager) as XmlElement;
		}
	}
}
