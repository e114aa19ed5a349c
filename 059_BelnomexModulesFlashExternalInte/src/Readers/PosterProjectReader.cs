/*
 * Reads a poster project whose root element is poster:poster. Unlike the paged readers, it
 * implements only IProjectReader, so it offers no Pages. Photos removes repeated entries from
 * GetProjectPhotos.
 */
using Belnomex.Modules.Flash.ExternalInterface.Model;
using System.Linq;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    public class PosterProjectReader : ProjectReaderBase, IProjectReader
    {
        public PosterProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
            : base(document, xmlDocument, xmlNs)
        {
        }

        public string[] Photos
        {
            get
            {
                // Distinct keeps the first of any repeated entries, in their original order.
                return GetProjectPhotos().Distinct().ToArray();
            }
        }

        protected override XmlElement GetProjectElement()
        {
            return _xmlDocument.SelectSingleNode("poster:poster", _xmlnsManager) as XmlElement;
        }

        protected override XmlElement GetStateElement()
        {
            return _xmlDocument.SelectSingleNode("poster:poster/poster:state", _xmlnsManager) as XmlElement;
        }
    }
}
