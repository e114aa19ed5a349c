/*
 * Treats two visual items as equal when their time ranges overlap, for use wherever an
 * IEqualityComparer is taken.
 */
using System.Collections.Generic;

namespace SelleVan.Editing
{
    public class VisualItemRangeCompare : IEqualityComparer<VisualItem>
    {
        #region IEqualityComparer<VisualItem> Members

        /// <summary>
        /// Ranges are half-open. An item at 0 with duration 10 and one starting at 10 are not
        /// equal.
        /// </summary>
        public bool Equals(VisualItem x, VisualItem y)
        {
            if (ReferenceEquals(x, y))
            {
                return true;
            }
            else if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
            {
                return false;
            }
            else if ((x.StartTime >= y.StartTime && x.StartTime < y.StartTime + y.Duration) ||
                     (y.StartTime > x.StartTime && y.StartTime < x.StartTime + x.Duration))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Every item hashes to 0, so hash-based collections compare all pairs through Equals. An
        /// overlap test cannot be expressed as a hash.
        /// </summary>
        public int GetHashCode(VisualItem obj)
        {
            return 0;
        }

        #endregion
    }
}
