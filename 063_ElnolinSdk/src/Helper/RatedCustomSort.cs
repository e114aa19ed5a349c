/*
 * Sorts items by their Rating property, lower ratings first; equal ratings, or a Rating that
 * TryGetPropertyValue cannot read, fall back to MusicCustomSort's order.
 */
namespace Elnolin.Sdk.Helper
{
    public class RatedCustomSort : MusicCustomSort
    {
        public override int Compare(object x, object y)
        {
            int leftValue = 0;
            int rightValue = 0;

            if (TryGetPropertyValue(x, y, "Rating", ref leftValue, ref rightValue))
            {
                int result = leftValue - rightValue;
                if (result != 0)
                {
                    return result;
                }
            }

            return base.Compare(x, y);
        }
    }
}
