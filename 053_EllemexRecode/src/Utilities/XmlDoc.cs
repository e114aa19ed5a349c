using System.Xml.Linq;

namespace Ellemex.Recode.Utilities
{
    /// <summary>
    /// Builds the attributes of the options file.
    /// </summary>
    public static class XmlDoc
    {
        /// <summary>
        /// A text attribute; a null text is written empty (an attribute can't hold null).
        /// </summary>
        public static XAttribute CreateStringAttribute(string name, string value)
        {
            return new XAttribute(name, value ?? string.Empty);
        }
    }
}
