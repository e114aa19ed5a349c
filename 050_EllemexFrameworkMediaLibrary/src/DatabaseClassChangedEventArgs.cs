using System;
using System.Collections.Generic;

namespace Ellemex.Framework.MediaLibrary
{
	/// <summary>
	/// An item of type T has been changed in the entity set
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class DatabaseClassChangedEventArgs<T>:EventArgs where T : class
	{
		/// <summary>
		/// Takes the three lists from mods as they are, so later changes to those sequences show
		/// through this object.
		/// </summary>
		internal DatabaseClassChangedEventArgs(Modifications<T> mods)
		{
			Added = mods.Added;
			Modified = mods.Modified;
			Deleted = mods.Deleted;
		}

		/// <summary>
		/// The added objects
		/// </summary>
		public IEnumerable<T> Added { get; private set; }

		/// <summary>
		/// The modifed objects AFTER modification
		/// </summary>
		public IEnumerable<T> Modified { get; private set; }

		/// <summary>
		/// The Deleted objects
		/// </summary>
		public IEnumerable<T> Deleted { get; private set; }
	}
}
