using System;
using System.ComponentModel;

namespace SelleVan.Common
{
    /// <summary>
    /// Compares names the way people read them: runs of digits by their number ("Theme 2" before
    /// "Theme 10"), the rest case-insensitively.
    /// </summary>
    public static class NumericStringCompare
    {
        public static int Compare(string first, string second, MediaSortDirection direction)
        {
            int result = CompareAscending(first, second);
            return direction == MediaSortDirection.Descending ? -result : result;
        }

        /// <summary>
        /// The same order for a list's sort direction; no direction sorts ascending.
        /// </summary>
        public static int Compare(string first, string second, ListSortDirection? direction)
        {
            return Compare(first, second, direction == ListSortDirection.Descending ? MediaSortDirection.Descending : MediaSortDirection.Ascending);
        }

        private static int CompareAscending(string first, string second)
        {
            if (first == null || second == null)
            {
                return first == null ? (second == null ? 0 : -1) : 1;
            }
            int i = 0;
            int j = 0;
            while (i < first.Length && j < second.Length)
            {
                if (char.IsDigit(first[i]) && char.IsDigit(second[j]))
                {
                    int startI = i;
                    int startJ = j;
                    while (i < first.Length && char.IsDigit(first[i]))
                    {
                        i++;
                    }
                    while (j < second.Length && char.IsDigit(second[j]))
                    {
                        j++;
                    }
                    string numberI = first.Substring(startI, i - startI).TrimStart('0');
                    string numberJ = second.Substring(startJ, j - startJ).TrimStart('0');
                    if (numberI.Length != numberJ.Length)
                    {
                        return numberI.Length < numberJ.Length ? -1 : 1;
                    }
                    int digits = string.CompareOrdinal(numberI, numberJ);
                    if (digits != 0)
                    {
                        return digits;
                    }
                }
                else
                {
                    int chars = string.Compare(first[i].ToString(), second[j].ToString(), StringComparison.CurrentCultureIgnoreCase);
                    if (chars != 0)
                    {
                        return chars;
                    }
                    i++;
                    j++;
                }
            }
            return (first.Length - i).CompareTo(second.Length - j);
        }
    }
}
