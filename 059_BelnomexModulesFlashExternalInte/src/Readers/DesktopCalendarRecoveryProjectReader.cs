/*
 * Recovery-format desktop calendar reader that adds only a constructor and inherits all other
 * behaviour from its base.
 */
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
	public class DesktopCalendarRecoveryProjectReader : CalendarRecoveryProjectReaderBase, IProjectPageReader, IProjectReader
	{
		public DesktopCalendarRecoveryProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
			: base(document, xmlDocument, xmlNs) { }
	}
}
