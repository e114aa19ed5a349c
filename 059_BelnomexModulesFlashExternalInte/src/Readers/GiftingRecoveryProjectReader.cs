/*
 * Recovery-format gifting reader that adds only a constructor and a Photos list, which removes
 * duplicates from whatever GetProjectPhotos yields.
 */
using System.Linq;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers 
{
	public class GiftingRecoveryProjectReader : RecoveryProjectReaderBase, IProjectReader
	{
		public string[] Photos { get { return (GetProjectPhotos()).Distinct().ToArray(); } }

		public GiftingRecoveryProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
			: base(document, xmlDocument, xmlNs) { }
    }
}
