/*
 * Reads a recovered wall-mount calendar, taking every member from
 * CalendarRecoveryProjectReaderBase.
 */
using Belnomex.Modules.Flash.ExternalInterface.Model;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    public class WallMountCalendarRecoveryProjectReader : CalendarRecoveryProjectReaderBase, IProjectPageReader
    {
        public WallMountCalendarRecoveryProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
            : base(document, xmlDocument, xmlNs)
        {
        }
    }
}
