/*
 * Reads a greeting card project whose root element is greetingCard:greetingCard. It uses the
 * XmlDocument and namespace manager that ProjectReaderFactory prepared. The two overrides tell the
 * base class where the project and state elements sit, while Photos and Pages query the document
 * directly.
 */
using Belnomex.Modules.Flash.ExternalInterface.Model;
using System.Linq;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    public class GreetingCardProjectReader : ProjectReaderBase, IProjectPageReader
    {
        public GreetingCardProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
            : base(document, xmlDocument, xmlNs)
        {
        }

        public string[] Photos
        {
            get
            {
                // Distinct keeps the first of any repeated entries in their original order; for
                // example, a, b, a gives a, b.
                return GetProjectPhotos().Distinct().ToArray();
            }
        }

        public int Pages
        {
            get
            {
                // The // axis finds greetingCard page elements at any depth, so nested pages are
                // counted as well.
                XmlNodeList pageNodes = _xmlDocument.SelectNodes("//greetingCard:page", _xmlnsManager);
                return pageNodes != null ? pageNodes.Count : 0;
            }
        }

        protected override XmlElement GetProjectElement()
        {
            return _xmlDocument.SelectSingleNode("greetingCard:greetingCard", _xmlnsManager) as XmlElement;
        }

        protected override XmlElement GetStateElement()
        {
            return _xmlDocument.SelectSingleNode("greetingCard:greetingCard/greetingCard:state", _xmlnsManager) as XmlElement;
        }
    }
}
