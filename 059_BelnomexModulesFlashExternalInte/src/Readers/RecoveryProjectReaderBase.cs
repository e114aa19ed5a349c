using System;
using System.Collections.Generic;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    /// <summary>
    /// Reader for the recovery format. It mirrors ProjectReaderBase, but it finds elements by fixed
    /// paths from the document root instead of through overridable methods.
    /// </summary>
    public abstract class RecoveryProjectReaderBase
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
                XmlElement project = GetProjectElement();
                // This is null when the document has no object/project element. An element without
                // the attribute gives an empty string.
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
        /// Gets the Quantity from the XmlDocument.
        /// </summary>
        [CLSCompliant(false)]
        public uint Quantity
        {
            get
            {
                // A missing or empty attribute counts as 1. Text that is not a whole number in the
                // uint range makes Convert.ToUInt32 throw.
                string quantity = GetProjectElement().GetAttribute("quantity");
                quantity = string.IsNullOrEmpty(quantity) ? "1" : quantity;
                return Convert.ToUInt32(quantity, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the autofill photos
        /// </summary>
        public string[] AutofillPhotos
        {
            get
            {
                // This takes every item whose asx3m:type is 'string', anywhere below the state
                // element. The asx3m prefix must be registered in the namespace manager, or the
                // query throws.
                XmlNodeList state = _xmlDocument.SelectNodes("object/project/state//item[@asx3m:type='string']", _xmlnsManager);
                string[] autofillPhotos = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<XmlNode>(state), photoNode => photoNode.InnerText)));
                // When nothing matches the result is null, not an empty array, and repeated names
                // appear once.
                return autofillPhotos.Length > 0 ? autofillPhotos : null;
            }
        }

        /// <summary>
        /// Gets the project element for this format.
        /// </summary>
        /// <returns></returns>
        private XmlElement GetProjectElement()
        {
            // The path is relative to the document, so the root element must be named object. No
            // namespace manager is passed, so only unprefixed elements in no namespace match.
            return _xmlDocument.SelectSingleNode("object/project") as XmlElement;
        }

        /// <summary>
        /// Gets the state element for this format.
        /// </summary>
        /// <returns></returns>
        private XmlElement GetStateElement()
        {
            return _xmlDocument.SelectSingleNode("object/project/state") as XmlElement;
        }

        /// <summary>
        /// Creates an instance of this class.
        /// </summary>
        /// <param name="document">The xml data of this project.</param>
        /// <param name="xmlDocument">The XmlDocument backing instance.</param>
        /// <param name="xmlNs">The XmlNamespaceManager for selecting nodes</param>
        protected RecoveryProjectReaderBase(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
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
            // Photo items are matched by their asx3m:type value at any depth, and background
            // elements by both name and type. Photos come first, and duplicates are kept.
            foreach (string s in GetPhotoFilenamesInNodes(_xmlDocument.SelectNodes("//item[@asx3m:type='ca.belnomex.module.model.vo.module.collage.PhotoElementVO']", _xmlnsManager)))
                yield return s;
            foreach (string s in GetPhotoFilenamesInNodes(_xmlDocument.SelectNodes("//backgroundElement[@asx3m:type='ca.belnomex.module.model.vo.module.collage.BackgroundElementVO']", _xmlnsManager)))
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

                // Empty names are skipped. Names starting with {library} or {resources} belong to
                // library and built-in images and are never returned.
                if (string.IsNullOrEmpty(fileName) || fileName.StartsWith("{library}") || fileName.StartsWith("{resources}"))
                    continue;

                yield return element.GetAttribute("fileName");
            }
        }
    }
}
