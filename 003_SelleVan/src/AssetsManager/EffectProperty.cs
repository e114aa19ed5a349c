/*
 * Reads one effect property element. ReadXml advances the reader one node, takes the index and
 * type attributes from that node, then reads its text as Content, which leaves the reader past the
 * element. With a null or exhausted reader, all three values stay null.
 */
using System;
using System.Xml;

namespace SelleVan.AssetsManager
{
    public sealed class EffectProperty : IXmlDeserializeble,IXmlNodeTree
    {
        public  IXmlNodeTree Parent
        {
            get;
            set;
        }

        public string Index
        {
            get;
            private set;
        }

        public string Type
        {
            get;
            private set;
        }

        public string Content
        {
            get;
            private set;
        }
        
        #region IXmlDeserializeble
        public void ReadXml(XmlReader reader)
        {
            if (reader == null || reader.Read()==false)
                return;
            Index = reader.GetAttribute("index");
            Type = reader.GetAttribute("type");
            Content = reader.ReadElementString();
        }
        #endregion
    }
}
