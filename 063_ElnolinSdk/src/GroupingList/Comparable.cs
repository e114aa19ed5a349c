/*
 * Returns the smaller or larger of two IComparable<T> values, and on a tie both Min and Max return
 * the right argument.
 */
using System;

namespace Elnolin.Sdk.GroupingList
{
    public static class Comparable
    {
        public static T Min<T>(T left, T right) where T: IComparable<T>
        {
            return (left.CompareTo(right) >= 0) ? right : left;
        }

        public static T Max<T>(T left, T right) where T: IComparable<T>
        {
            return (left.CompareTo(right) <= 0) ? right : left;
        }
    }
}
