/*
 * Settings persisted to XML; Save also receives the document, which is needed to create nodes.
 */
using System.Xml;

namespace Elnolin.ViewModels {
	public interface ISetting {
        void Load(XmlNode node);
        void Save(XmlNode node, XmlDocument document);
    }
}
