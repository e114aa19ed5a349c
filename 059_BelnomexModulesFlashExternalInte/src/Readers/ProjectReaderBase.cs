using System;
using System.Collections.Generic;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    /// <summary>
    /// Shared reader for the current format. Derived classes supply the project and state elements.
    /// The photo queries need the "model" and "collage" prefixes registered in the namespace
    /// manager, or they throw.
    /// </summary>
    public abstract class ProjectReaderBase
    {
        /// <summary>
        /// Represents the full XMLDocument.
        /// </summary>
        private readonly string _document;
        /// <summary>
        /// Represents the full XMLDocument.
        /// </summary>
        public string Document { get { return _document; } }

        /// <summary>
        /// The XmlDocument object that backs this instance.
        /// </summary>
        [CLSCompliant(false)]
        protected XmlDocument _xmlDocument;

        /// <summary>
        /// The XmlNamespaceManager used for selecting Nodes from the XmlDocument.
        /// </summary>
        [CLSCompliant(false)]
        protected XmlNamespaceManager _xmlnsManager;

        /// <summary>
        /// Gets the ProductId from the XmlDocument.
        /// </summary>
        public string ProductId
        {
            get
            {
                // This is null when there is no project element. An element without the attribute
                // gives an empty string, because GetAttribute does not return null.
                XmlElement project = GetProjectElement();
                return project == null ? null : project.GetAttribute("productId");
            }
        }

        /// <summary>
        /// Gets the PartNumber from the XmlDocument.
        /// </summary>
        public string ProductPlu
        {
            get
            {
                XmlElement project = GetProjectElement();
                return project == null ? null : project.GetAttribute("plu");
            }
        }

        /// <summary>
        /// Gets the ThemeUrl from the XmlDocument.
        /// </summary>
        public string ThemeUrl
        {
            get
            {
                XmlElement state = GetStateElement();
                return state == null ? null : state.GetAttribute("themeUrl");
            }
        }

        /// <summary>
        /// Gets the autofill photos
        /// </summary>
        public string[] AutofillPhotos
        {
            get
            {
                // This matches photo elements at any depth, so repeated file names are collapsed
                // below.
                XmlNodeList state = _xmlDocument.SelectNodes("//model:photo", _xmlnsManager);
                string[] autofillPhotos = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<XmlNode>(state), photoNode => photoNode.InnerText)));
                // When there are no photos the result is null, not an empty array.
                return autofillPhotos.Length > 0 ? autofillPhotos : null;
            }
        }

        /// <summary>
        /// Gets the Quantity from the XmlDocument.
        /// </summary>
        [CLSCompliant(false)]
        public uint Quantity
        {
            get
            {
                string quantity = GetProjectElement().GetAttribute("quantity");
                // A missing or empty attribute counts as 1. Text that is not a whole number from 0
                // to 4294967295 makes Convert.ToUInt32 throw.
                quantity = string.IsNullOrEmpty(quantity) ? "1" : quantity;
                return Convert.ToUInt32(quantity, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the project element for this format.
        /// </summary>
        /// <returns></returns>
        protected virtual XmlElement GetProjectElement()
        {
            // The base returns null, so ProductId and ProductPlu give null unless a derived class
            // overrides this.
            return null;
        }

        /// <summary>
        /// Gets the state element for this format.
        /// </summary>
        /// <returns></returns>
        protected virtual XmlElement GetStateElement()
        {
            return null;
        }

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="document">The xml data of this project.</param>
        /// <param name="xmlDocument">The XmlDocument backing instance.</param>
        /// <param name="xmlNs">The XmlNamespaceManager for selecting nodes</param>
        protected ProjectReaderBase(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
        {
            _document = document;
            _xmlDocument = xmlDocument;
            _xmlnsManager = xmlNs;
        }

        /// <summary>
        /// Gets the photos in the project.
        /// </summary>
        protected IEnumerable<string> GetProjectPhotos()
        {
            // Photo elements come before background elements, and duplicates are kept. The queries
            // only run as the sequence is enumerated.
            foreach (string s in GetPhotoFilenamesInNodes(_xmlDocument.SelectNodes("//collage:photoElement", _xmlnsManager)))
                yield return s;
            foreach (string s in GetPhotoFilenamesInNodes(_xmlDocument.SelectNodes("//collage:backgroundElement", _xmlnsManager)))
                yield return s;
        }

        /// <summary>
        /// Gets the photos from the given node list.
        /// </summary>
        protected static IEnumerable<string> GetPhotoFilenamesInNodes(XmlNodeList nodeList)
        {
            if (nodeList == null) { yield break; }

            foreach (object node in nodeList)
            {
                XmlElement element = node as XmlElement;
                if (element == null) continue;
                string fileName = element.GetAttribute("fileName");

                // Empty names are skipped. Names like "{library}frame.png" or "{resources}bg.jpg"
                // are library and built-in images and are skipped too.
                if (string.IsNullOrEmpty(fileName) || fileName.StartsWith("{library}") || fileName.StartsWith("{resources}"))
                    continue;

                yield return element.GetAttribute("fileName");
            }
        }
    }
}
