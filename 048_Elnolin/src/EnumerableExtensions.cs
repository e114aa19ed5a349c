using System.Collections;
using System.Collections.Generic;

namespace Elnolin
{
    /// <summary>
    /// The library's collection checks within the hub's own namespace: code of the hub that does not
    /// import Ellemex.Library.Extensions (MovieAlbumBrowsingViewModel, BackItUpBrowsingViewModelBase,
    /// DeviceItemsBrowsingViewModel, ImageVideoPlacesViewModel.FilesChanged) reaches them here.
    /// </summary>
    internal static class EnumerableExtensions
    {
        /// <summary>
        /// True for a null or empty sequence.
        /// </summary>
        public static bool IsNullOrEmpty<T>(this IEnumerable<T> source)
        {
            return Ellemex.Library.Extensions.CollectionExtensions.IsNullOrEmpty(source);
        }

        /// <summary>
        /// True for a null or empty sequence.
        /// </summary>
        public static bool IsNullOrEmpty(this IEnumerable source)
        {
            return Ellemex.Library.Extensions.CollectionExtensions.IsNullOrEmpty(source);
        }
    }
}
