/*
 * Carries the XML of a saved local document and its thumbnail bytes, built only through the
 * internal Create.
 */
using System;

namespace Belnomex.Modules.Flash.ExternalInterface
{
	public class ModuleCreateLocalSaveDocumentCompleteEventArgs : EventArgs
	{
		private readonly string _xml;
		private readonly byte[] _thumbnail;

		internal static ModuleCreateLocalSaveDocumentCompleteEventArgs Create(string xml, byte[] thumbnail)
		{
			return new ModuleCreateLocalSaveDocumentCompleteEventArgs(xml, thumbnail);
		}

		public string Xml { get { return _xml; } }
		/// <summary>
		/// Returns the very array given to Create, so changes made to it are seen by every reader.
		/// </summary>
		public byte[] Thumbnail { get { return _thumbnail; } }

		private ModuleCreateLocalSaveDocumentCompleteEventArgs(string xml, byte[] thumbnail)
		{
			_xml = xml;
			_thumbnail = thumbnail;
		}
	}
}
