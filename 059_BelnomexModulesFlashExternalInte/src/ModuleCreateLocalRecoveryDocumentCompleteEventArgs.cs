/*
 * Carries the XML text of a created local recovery document; it is set once through the internal
 * Create and is read-only afterwards.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleCreateLocalRecoveryDocumentCompleteEventArgs : EventArgs
	{
		private readonly string _xml;

		internal static ModuleCreateLocalRecoveryDocumentCompleteEventArgs Create(string xml)
		{
			return new ModuleCreateLocalRecoveryDocumentCompleteEventArgs(xml);
		}

		public string Xml { get { return _xml; } }

		private ModuleCreateLocalRecoveryDocumentCompleteEventArgs(string xml)
		{
			_xml = xml;
		}
	}
}
