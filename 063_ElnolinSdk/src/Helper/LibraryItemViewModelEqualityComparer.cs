/*
 * Treats two library item view models as equal when their FileKey values are equal. It is used
 * through one shared instance created in the static constructor, and the private constructor
 * prevents any other instance.
 */
using Elnolin.Sdk.ViewModels;
using System.Collections.Generic;

namespace Elnolin.Sdk.Helper
{
	internal class LibraryItemViewModelEqualityComparer : IEqualityComparer<LibraryItemViewModel>
	{
		#region fields
		private static readonly LibraryItemViewModelEqualityComparer instance;
		#endregion fields

		static LibraryItemViewModelEqualityComparer()
		{
			instance = new LibraryItemViewModelEqualityComparer();
		}
		private LibraryItemViewModelEqualityComparer()
		{
		}

		public static LibraryItemViewModelEqualityComparer Instance
		{
			get { return instance; }
		}

		#region IEqualityComparer<LibraryItemViewModel> implementation

		/// <summary>
		/// Explicit implementation, so these members are reached only through IEqualityComparer;
		/// two nulls match, and one null against a non-null never does.
		/// </summary>
		bool IEqualityComparer<LibraryItemViewModel>.Equals(LibraryItemViewModel x, LibraryItemViewModel y)
		{
			if (x == null)
			{
				return y == null;
			}
			if (y == null)
			{
				return false;
			}
			return x.FileKey == y.FileKey;
		}

		int IEqualityComparer<LibraryItemViewModel>.GetHashCode(LibraryItemViewModel obj)
		{
			if (obj == null)
			{
				// Null items all hash to 0, which agrees with Equals treating two nulls as equal.
				return 0;
			}
			return obj.FileKey.GetHashCode();
		}

		#endregion IEqualityComparer<LibraryItemViewModel> implementation
	}
}
