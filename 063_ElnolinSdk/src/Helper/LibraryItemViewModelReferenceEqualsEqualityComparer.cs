/*
 * Single shared comparer for LibraryItemViewModel: two items are equal when == holds for them, and
 * the hash is the item's own GetHashCode, with null hashing to 0.
 */
using System;
using System.Collections.Generic;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Sdk.Helper
{
    class LibraryItemViewModelReferenceEqualsEqualityComparer : IEqualityComparer<LibraryItemViewModel>
    {
        private static readonly LibraryItemViewModelReferenceEqualsEqualityComparer instance;
        static LibraryItemViewModelReferenceEqualsEqualityComparer()
        {
            instance = new LibraryItemViewModelReferenceEqualsEqualityComparer();
        }
        private LibraryItemViewModelReferenceEqualsEqualityComparer()
        {
        }
        public static LibraryItemViewModelReferenceEqualsEqualityComparer Instance
        {
            get
            {
                return instance;
            }
        }
        /// <summary>
        /// Explicit interface members, reachable only through an
        /// IEqualityComparer&lt;LibraryItemViewModel&gt; reference.
        /// </summary>
        bool IEqualityComparer<LibraryItemViewModel>.Equals(LibraryItemViewModel x, LibraryItemViewModel y)
        {
            return x == y;
        }

        int IEqualityComparer<LibraryItemViewModel>.GetHashCode(LibraryItemViewModel obj)
        {
            if( obj == null )
                return 0;
            return obj.GetHashCode();
        }
    }
}
