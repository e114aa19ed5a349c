/*
 * Calendar reader for namespaced calendar XML that adds photo-list and page-count queries on top
 * of its base reader.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Belnomex.Modules.Flash.ExternalInterface.Readers
{
	public abstract class CalendarProjectReaderBase : ProjectReaderBase
	{
		/// <summary>
		/// Joins project-level and day-content filenames. Distinct then removes repeats using
		/// case-sensitive string equality, so a photo used in both places appears once.
		/// </summary>
		public string[] Photos	{ get { return (GetProjectPhotos().Concat(GetDayContentPhotos())).Distinct().ToArray(); } }

		protected CalendarProjectReaderBase(string document, XmlDocument xmlDocument, XmlNamespaceManager xmlNs)
			: base (document, xmlDocument, xmlNs) { }

		/// <summary>
		/// Counts calendar:month elements at any depth. A null node list gives 0.
		/// </summary>
		public virtual int Pages { get { return _xmlDocument.SelectNodes("//calendar:month", _xmlnsManager)?.Count ?? 0; } }

		private IEnumerable<string> GetDayContentPhotos()
		{
			return GetPhotoFilenamesInNodes(_xmlDocument.SelectNodes("//calendar:photo", _xmlnsManager));
		}
	}
}
