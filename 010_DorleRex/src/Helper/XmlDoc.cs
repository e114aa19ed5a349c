using System.Xml.Linq;

namespace DorleRex.Helper
{
    /// <summary>
    /// An XML document read by path: NVCommon's, under the name the editor's files use.
    /// </summary>
    public class XmlDoc : SelleVan.Common.XmlDoc
    {
        public XmlDoc()
        {
        }

        public XmlDoc(XElement xElement) : base(xElement)
        {
        }

        public XmlDoc(string path) : base(path)
        {
        }
    }
}
