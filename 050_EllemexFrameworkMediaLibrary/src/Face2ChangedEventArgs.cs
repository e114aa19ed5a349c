/*
 * Event data listing the faces added, modified and deleted in one change; modified faces come
 * wrapped in EntityWithModifications instead of bare Face2 objects.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Framework.MediaLibrary
{
	/// <summary>
	/// A Face2 has been changed in the table
	/// </summary>
	public class Face2ChangedEventArgs : EventArgs
	{
		public Face2ChangedEventArgs(IEnumerable<Face2> addedFaces, IEnumerable<EntityWithModifications<Face2>> modifiedFaces, IEnumerable<Face2> deletedFaces)
		{
			// The sequences are stored as passed, not copied or enumerated, so a lazy query runs
			// only when a handler reads it.
			this.Added = addedFaces;
			this.Modified = modifiedFaces;
			this.Deleted = deletedFaces;
		}

		public IEnumerable<Face2> Added { get; private set; }

		public IEnumerable<EntityWithModifications<Face2>> Modified { get; private set; }

		public IEnumerable<Face2> Deleted { get; private set; }
	}
}
