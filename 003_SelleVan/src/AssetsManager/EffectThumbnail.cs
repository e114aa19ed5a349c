/*
 * Reads a thumbnail element's uri attribute and turns it into a file path next to the XML
 * document, which is found from the reader's BaseURI. A document at C:\P\a.xml with uri t.png
 * gives C:\P\t.png, while a rooted uri is returned as it is.
 */
using System;
using System.Xml;
using System.IO;

namespace SelleVan.AssetsManager
{
    public sealed class EffectThumbnail : IXmlDeserializeble,IXmlNodeTree
    {
        public IXmlNodeTree Parent
        {
            get;
            set;
        }

        public string Uri
        {
            get;
            private set;
        }

        #region IXmlDeserializeble
        public void ReadXml(XmlReader reader)
        {
            if (reader == null || reader.Read()==false)
                return;
            string relativePath = reader.GetAttribute("uri");
            Uri = GetFilePath(reader.BaseURI,relativePath);
        }
        #endregion
        string GetFilePath(string basePath,string relativePath)
        {
            return Path.Combine(Path.GetDirectoryName(new Uri(basePath).LocalPath), relativePath);
        }
    }
}
