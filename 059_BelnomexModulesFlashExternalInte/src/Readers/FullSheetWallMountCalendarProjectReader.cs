/*
 * Calendar reader for documents whose root element is calendar:fullSheetWallMountCalendar; it
 * locates the project and state elements there.
 */
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
	public class FullSheetWallMountCalendarProjectReader : CalendarProjectReaderBase, IProjectPageReader, IProjectReader
	{
		public FullSheetWallMountCalendarProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
			: base(document, xmlDocument, xmlNs) { }

		protected override XmlElement GetProjectElement()
		{
			return _xmlDocument.SelectSingleNode("calendar:fullSheetWallMountCalendar", _xmlnsManager) as XmlElement;
		}

		protected override XmlElement GetStateElement()
		{
			// The state element must be a direct child of that root element; otherwise the result
			// is null.
			return _xmlDocument.SelectSingleNode("calendar:fullSheetWallMountCalendar/calendar:state", _xmlnsManager) as XmlElement;
		}
	}
}
