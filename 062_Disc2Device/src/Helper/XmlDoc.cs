using System.Xml.Linq;

namespace Disc2Device.Helper
{
  /// <summary>
  /// An XML document around one root element.
  /// </summary>
  public class XmlDoc
  {
    private readonly XDocument _document;

    public XmlDoc(XElement root)
    {
      _document = new XDocument(new XDeclaration("1.0", "utf-8", null), root);
    }

    /// <summary>
    /// Writes the document to path, indented when indent is true.
    /// </summary>
    public void Save(string path, bool indent)
    {
      _document.Save(path, indent ? SaveOptions.None : SaveOptions.DisableFormatting);
    }
  }
}
