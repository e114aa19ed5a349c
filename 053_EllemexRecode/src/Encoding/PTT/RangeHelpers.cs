using System;
using System.Collections.Generic;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.Encoding.PTT
{
    public static class RangeHelpers
    {
        /// <summary>
        /// Whether the value lies within the range (a missing range takes nothing).
        /// </summary>
        public static bool IsValueInRange<T>(SupportedValueRange<T> range, T value)
        {
            if (range == null)
            {
                return false;
            }
            var comparer = Comparer<T>.Default;
            return comparer.Compare(value, range.Min) >= 0 && comparer.Compare(value, range.Max) <= 0;
        }
    }
}
