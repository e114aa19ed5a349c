/*
 * Recovery-format full-sheet wall-mount calendar reader that adds only a constructor and inherits
 * all other behaviour from its base.
 */
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
	public class FullSheetWallMountCalendarRecoveryProjectReader : CalendarRecoveryProjectReaderBase, IProjectPageReader, IProjectReader
	{
		public FullSheetWallMountCalendarRecoveryProjectReader(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
			: base(document, xmlDocument, xmlNs) { }
	}
}
