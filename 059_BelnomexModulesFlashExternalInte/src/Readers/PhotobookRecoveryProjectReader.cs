/*
 * Handles recovery documents for photobooks. Photos comes from the base class's GetProjectPhotos
 * with repeats removed. Pages counts items tagged with the photobook page type.
 */
using Belnomex.Modules.Flash.ExternalInterface.Model;
using System.Linq;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    /// <summary>
    /// Reads recovered photobook documents; Pages counts their photobook pages.
    /// </summary>
    public class PhotobookRecoveryProjectReader : RecoveryProjectReaderBase, IProjectPageReader
    {
        public PhotobookRecoveryProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
            : base(document, xmlDocument, xmlNs)
        {
        }

        public int Pages
        {
            get
            {
                // The path is relative to the document node, so it matches only when object is the
                // root element, and only items whose asx3m:type equals this exact class string.
                XmlNodeList images = _xmlDocument.SelectNodes("object/project/pageList/pages/item[@asx3m:type='ca.belnomex.photobook.model.vo.PhotobookPageVO']", _xmlnsManager);
                return images != null ? images.Count : 0;
            }
        }

        #region IProjectReader

        public string[] Photos
        {
            get
            {
                return GetProjectPhotos().Distinct().ToArray();
            }
        }

        #endregion IProjectReader
    }
}
