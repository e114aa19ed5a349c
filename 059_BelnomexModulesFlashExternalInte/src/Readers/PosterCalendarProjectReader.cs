/*
 * Reads a poster calendar project whose root element is calendar:posterCalendar. It supplies the
 * project and state elements to CalendarProjectReaderBase and overrides Pages with a fixed count.
 */
using Belnomex.Modules.Flash.ExternalInterface.Model;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
    public class PosterCalendarProjectReader : CalendarProjectReaderBase, IProjectPageReader
    {
        public PosterCalendarProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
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

        protected override XmlElement GetProjectElement()
        {
            return _xmlDocument.SelectSingleNode("calendar:posterCalendar", _xmlnsManager) as XmlElement;
        }

        protected override XmlElement GetStateElement()
        {
            return _xmlDocument.SelectSingleNode("calendar:posterCalendar/calendar:state", _xmlnsManager) as XmlElement;
        }
    }
}
