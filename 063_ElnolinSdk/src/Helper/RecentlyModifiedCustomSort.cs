/*
 * Orders items by their FileModificationTime property through the inherited date comparison.
 */
namespace Elnolin.Sdk.Helper
{
    public class RecentlyModifiedCustomSort : MusicCustomSort
    {        
        public override int Compare(object x, object y)
        {
            return CompareDate(x, y, "FileModificationTime");
        }
    }
}
