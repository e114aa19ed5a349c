/*
 * Reads a recovered greeting card document. Photos comes from the base class's GetProjectPhotos
 * with duplicates removed, and Pages counts entries under a pages element.
 */
using Belnomex.Modules.Flash.ExternalInterface.Model;
using System.Linq;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    public class GreetingCardRecoveryProjectReader : RecoveryProjectReaderBase, IProjectPageReader
    {
        public GreetingCardRecoveryProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
            : base(document, xmlDocument, xmlNs)
        {
        }

        public int Pages
        {
            get
            {
                // The unprefixed //pages matches the first pages element in no namespace, at any
                // depth.
                XmlNode pages = _xmlDocument.SelectSingleNode("//pages", _xmlnsManager);
                // ChildNodes counts every kind of child node, not only elements.
                return pages != null ? pages.ChildNodes.Count : 0;
            }
        }

        public string[] Photos
        {
            get
            {
                return GetProjectPhotos().Distinct().ToArray();
            }
        }
    }
}
