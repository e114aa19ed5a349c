/*
 * Sorts a group's items with an IComparer supplied at construction, which cannot be replaced
 * afterwards; each comparison is passed straight to it.
 */
using System.Collections;
using Ellemex.Framework.SmmContracts;

namespace Elnolin.Sdk.Helper
{    
    public class BottomCustomSortGroup : BottomSortableGroup
    {        
        public IComparer Comparer { get; private set; }

        public BottomCustomSortGroup(object name, ThumbnailSize size, IComparer comparer)
            : base(name, size)
        {
            this.Comparer = comparer;
        }

        protected override int Compare(object left, object right)
        {
            return this.Comparer.Compare(left, right);
        }      
    }
}
