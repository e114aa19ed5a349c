/*
 * Reads a photobook project whose root element is photobook:photobook. The overrides give the base
 * class the project and state elements. Photos removes repeated entries from GetProjectPhotos, and
 * Pages counts photobook page elements.
 */
using Belnomex.Modules.Flash.ExternalInterface.Model;
using System.Linq;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    public class PhotobookProjectReader : ProjectReaderBase, IProjectPageReader
    {
        public PhotobookProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
            : base(document, xmlDocument, xmlNs)
        {
        }

        public int Pages
        {
            get
            {
                // The // axis counts photobook page elements at any depth; when nothing matches,
                // the count is 0.
                XmlNodeList pageNodes = _xmlDocument.SelectNodes("//photobook:page", _xmlnsManager);
                return pageNodes != null ? pageNodes.Count : 0;
            }
        }

        public string[] Photos
        {
            get
            {
                // Distinct keeps the first of any repeated entries in order, so a photo used on
                // several pages appears once.
                return GetProjectPhotos().Distinct().ToArray();
            }
        }

        protected override XmlElement GetProjectElement()
        {
            return _xmlDocument.SelectSingleNode("photobook:photobook", _xmlnsManager) as XmlElement;
        }

        protected override XmlElement GetStateElement()
        {
            return _xmlDocument.SelectSingleNode("photobook:photobook/photobook:state", _xmlnsManager) as XmlElement;
        }
    }
}
