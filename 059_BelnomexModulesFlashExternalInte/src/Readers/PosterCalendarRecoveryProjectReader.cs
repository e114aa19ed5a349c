/*
 * Reads a recovered poster calendar through CalendarRecoveryProjectReaderBase, overriding Pages so
 * it always reports one page.
 */
using Belnomex.Modules.Flash.ExternalInterface.Model;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    public class PosterCalendarRecoveryProjectReader : CalendarRecoveryProjectReaderBase, IProjectPageReader
    {
        public PosterCalendarRecoveryProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
            : base(document, xmlDocument, xmlNs)
        {
        }

        public override int Pages
        {
            get
            {
                // Always 1, whatever the document holds.
                return 1;
            }
        }
    }
}
