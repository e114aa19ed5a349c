/*
 * Base for XML-serialized objects: Id and Version become attributes, while DefinitionVersion stays
 * out of the XML.
 */
using System.Xml.Serialization;

namespace SelleVan.Common
{
    public abstract class SerializableObject
    {
        [XmlAttribute(AttributeName = "ObjectID")]
        public int Id { get; set; }

        [XmlAttribute]
        public int Version { get; set; }

        [XmlIgnore]
        public abstract int DefinitionVersion { get; }

        protected SerializableObject()
        {
        }
    }
}
