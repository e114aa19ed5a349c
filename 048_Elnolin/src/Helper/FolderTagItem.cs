/*
 * Implements ITagItem as a user-kind tag whose SubKind and Title are set by the caller, so the
 * object can be passed wherever an ITagItem is expected.
 */
using System;
using System.Collections.Generic;

using Elnolin.Sdk.Composition;


namespace Elnolin.Helper
{
	internal class FolderTagItem : ITagItem
	{
		#region ITagItem Members

		public long EntityKey
		{
			get { throw new NotImplementedException(); }
		}

		public bool IsRelatedFilesChanged
		{
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Kind is a constant, so every instance reports TagKind.User whatever its SubKind or
		/// Title.
		/// </summary>
		public Sdk.Composition.TagKind Kind
		{
			get { return Sdk.Composition.TagKind.User; }
		}

		public int Occurrence
		{
			get { throw new NotImplementedException(); }
		}

		public IEnumerable<long> RelatedFiles
		{
			get { throw new NotImplementedException(); }
		}

		public int SubKind
		{
			get;
			set;
		}

		public string Title
		{
			get;
			set;
		}

		public IEnumerable<long> RetrieveRelatedFiles(bool isReset)
		{
			throw new NotImplementedException();
		}

		#endregion
	}
}
