/*
 * Reads a WPF application resource as text and parses it into an XDocument, or returns an empty
 * document when no resource info comes back.
 */
using System;
using System.Windows;

using System.Xml.Linq;
using System.IO;

namespace Elnolin.Helper
{
    public static class XmlHelpers
    {
        public static XDocument ReadXmlFromResources(Uri resourceUri)
        {
            var resourceInfo = Application.GetResourceStream(resourceUri);
            if (resourceInfo == null)
                return new XDocument();

            // Disposing the reader also closes the underlying resource stream.
            using (var stream = new StreamReader(resourceInfo.Stream))
                return XDocument.Parse(stream.ReadToEnd());
        }
    }
}
