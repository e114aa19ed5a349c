/*
 * Reads a recovered poster document. It implements only IProjectReader, with no Pages, and Photos
 * removes repeated entries from GetProjectPhotos.
 */
using Belnomex.Modules.Flash.ExternalInterface.Model;
using System.Linq;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    public class PosterRecoveryProjectReader : RecoveryProjectReaderBase, IProjectReader
    {
        public PosterRecoveryProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
            : base(document, xmlDocument, xmlNs)
        {
        }

        public string[] Photos
        {
            get
            {
                return GetProjectPhotos().Distinct().ToArray();
            }
        }
    }
}
