/*
 * Calendar reader for documents whose root element is calendar:desktopCalendar; it locates the
 * project and state elements there.
 */
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
	public class DesktopCalendarProjectReader : CalendarProjectReaderBase, IProjectPageReader, IProjectReader
	{
		public DesktopCalendarProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
			: base(document, xmlDocument, xmlNs) { }

		protected override XmlElement GetProjectElement()
		{
			// The path is relative to the document node, so it matches only the root element. The
			// as cast yields null when the element is missing.
			return _xmlDocument.SelectSingleNode("calendar:desktopCalendar", _xmlnsManager) as XmlElement;
		}

		protected override XmlElement GetStateElement()
		{
			return _xmlDocument.SelectSingleNode("calendar:desktopCalendar/calendar:state", _xmlnsManager) as XmlElement;
		}
	}
}
