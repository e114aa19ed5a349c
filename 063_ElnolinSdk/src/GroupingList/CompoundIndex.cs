/*
 * Addresses an item in a grouped list as a group position plus an item position within that group.
 * Ordering compares the group first and then the item, so every item of group 1 sorts before any
 * item of group 2. Equality and all six operators follow that same two-field rule, and a negative
 * field makes the index not valid.
 */
using System;

namespace Elnolin.Sdk.GroupingList
{
    public struct CompoundIndex : IEquatable<CompoundIndex>, IComparable<CompoundIndex>, IComparable
    {
        /// <summary>
        /// Undefined has both fields at -1, so IsValid is false, and it sorts before Zero and
        /// before every valid index.
        /// </summary>
        public static readonly CompoundIndex Undefined = new CompoundIndex(-1, -1);
        public static readonly CompoundIndex Zero = new CompoundIndex(0, 0);

        public CompoundIndex(int groupIndex, int itemIndex) : this()
        {
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;
        }

        public int GroupIndex { get; set; }

        public int ItemIndex { get; set; }

        public bool IsValid { get { return (GroupIndex >= 0) && (ItemIndex >= 0); } }

        public override int GetHashCode()
        {
            // Summing the two hashes gives (1, 2) and (2, 1) the same hash code, and Equals still
            // tells them apart.
            return ItemIndex.GetHashCode() + GroupIndex.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Only a boxed CompoundIndex can be equal, so null or any other type gives false.
            return (obj != null) && (obj.GetType() == typeof(CompoundIndex)) && (this.Equals((CompoundIndex)obj));
        }

        public bool Equals(CompoundIndex other)
        {
            return (GroupIndex == other.GroupIndex) && (ItemIndex == other.ItemIndex);
        }

        public int CompareTo(object obj)
        {
            // Null and objects of any other type count as smaller than this index.
            if (obj == null)
            {
                return 1;
            }
            if (obj.GetType() != typeof(CompoundIndex))
            {
                return 1;
            }
            return CompoundIndex.Compare(this, (CompoundIndex)obj);
        }

        public int CompareTo(CompoundIndex other)
        {
            return CompoundIndex.Compare(this, other);
        }

        private static int Compare(CompoundIndex left, CompoundIndex right)
        {
            // Example: (1, 5) against (2, 0) returns -1 from the group check alone. (2, 3) against
            // (2, 7) falls through to the item check and also returns -1.
            if (left.GroupIndex < right.GroupIndex)
            {
                return -1;
            }
            else if (left.GroupIndex > right.GroupIndex)
            {
                return 1;
            }
            else if (left.ItemIndex < right.ItemIndex)
            {
                return -1;
            }
            else if (left.ItemIndex > right.ItemIndex)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        public static bool operator ==(CompoundIndex left, CompoundIndex right)
        {
            return Compare(left, right) == 0;
        }

        public static bool operator !=(CompoundIndex left, CompoundIndex right)
        {
            return Compare(left, right) != 0;
        }

        public static bool operator >(CompoundIndex left, CompoundIndex right)
        {
            return Compare(left, right) > 0;
        }

        public static bool operator <(CompoundIndex left, CompoundIndex right)
        {
            return Compare(left, right) < 0;
        }

        public static bool operator >=(CompoundIndex left, CompoundIndex right)
        {
            return Compare(left, right) >= 0;
        }

        public static bool operator <=(CompoundIndex left, CompoundIndex right)
        {
            return Compare(left, right) <= 0;
        }

        public override string ToString()
        {
            // ValueType.ToString gives the type's full name, so Zero prints as that name followed
            // by " [0, 0]".
            return base.ToString() + " [" + GroupIndex + ", " + ItemIndex + "]";
        }
    }
}
