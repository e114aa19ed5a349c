/*
 * Reads a wall-mount calendar project whose root element is calendar:wallMountCalendar. It
 * supplies the project and state elements to CalendarProjectReaderBase and does not override
 * Pages, so the base class's Pages applies.
 */
using Belnomex.Modules.Flash.ExternalInterface.Model;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    public class WallMountCalendarProjectReader : CalendarProjectReaderBase, IProjectPageReader
    {
        public WallMountCalendarProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
            : base(document, xmlDocument, xmlNs)
        {
        }

        protected override XmlElement GetProjectElement()
        {
            return _xmlDocument.SelectSingleNode("calendar:wallMountCalendar", _xmlnsManager) as XmlElement;
        }

        protected override XmlElement GetStateElement()
        {
            return _xmlDocument.SelectSingleNode("calendar:wallMountCalendar/calendar:state", _xmlnsManager) as XmlElement;
        }
    }
}
