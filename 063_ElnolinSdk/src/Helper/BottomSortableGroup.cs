/*
 * Gives BottomGroup a binary-search Find that returns the index where a new item belongs, using
 * the ordering subclasses supply through Compare.
 */
using Ellemex.Framework.SmmContracts;

namespace Elnolin.Sdk.Helper
{
    public abstract class BottomSortableGroup : BottomGroup
    {
        protected BottomSortableGroup(object name, ThumbnailSize size)
            : base(name, size)
        {
        }

        protected abstract int Compare(object left, object right);

        /// <summary>
        /// A null entry counts as larger than any item. Example: items 10, 20, 30 and new 25 narrow
        /// to start 1, end 2; 25 is above 20, so 2 is returned. An empty list returns 0, and an
        /// equal item returns its own index.
        /// </summary>
        protected override int Find(object newItem)
        {
            int start = 0;
            int end = this.ProtectedItems.Count;

            while (end - start > 1)
            {
                int half = (start + end) / 2;
                var item = this.ProtectedItems[half];
                if (item == null)
                {
                    end = half;
                    continue;
                }

                int comparisonResult = this.Compare(newItem, item);
                if (comparisonResult > 0)
                {
                    start = half;
                }
                else if (comparisonResult < 0)
                {
                    end = half;
                }
                else
                {
                    return half;
                }
            }

            if (start == end || 
                this.Compare(newItem, this.ProtectedItems[start]) < 0)
            {
                return start;
            }

            return end;
        }
    }
}
