/*
 * A group key built on a DateTime. Two names are equal when their dates match, whatever their
 * subclass, and they order by date through a virtual CompareTo that subclasses can reverse. The
 * static Compare and the relational operators all go through that virtual method, so reversed
 * subclasses also flip <, >, <= and >=.
 */
using System;

namespace Elnolin.Sdk.GroupingList
{
	public class DateBasedGroupName : IComparable<DateBasedGroupName>, IComparable, IEquatable<DateBasedGroupName>
	{
		private DateTime date;

		public DateBasedGroupName (DateTime date)
		{
			this.date = date;
		}

		public DateTime Date
		{
			get
			{
				return date;
			}
		}
		public override int GetHashCode()
		{
			return date.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Any object that is not a DateBasedGroupName turns into null here and so is unequal.
			return this.Equals(obj as DateBasedGroupName);
		}

		public bool Equals(DateBasedGroupName other)
		{
			if (Object.ReferenceEquals(other, null))
			{
				return false;
			}
			if (Object.ReferenceEquals(other, this))
			{
				return true;
			}
			return (date == other.date);
		}

		public int CompareTo(object obj)
		{
			// An argument that is not a DateBasedGroupName turns into null, so this instance sorts
			// after it.
			return this.CompareTo(obj as DateBasedGroupName);
		}

		public virtual int CompareTo(DateBasedGroupName other)
		{
			if (Object.ReferenceEquals(this, other))
			{
				return 0;
			}
			if (Object.ReferenceEquals(other, null))
			{
				return 1;
			}
			return date.CompareTo(other.date);
		}

		public static int Compare(DateBasedGroupName left, DateBasedGroupName right)
		{
			// Object.Equals handles both-null and equal dates first. A null left with a non-null
			// right is smaller, and a null right reaches the virtual CompareTo, which returns 1 in
			// this class.
			if (Object.Equals(left, right))
			{
				return 0;
			}
			else if (Object.Equals(left, null))
			{
				return -1;
			}
			else
			{
				return left.CompareTo(right);
			}
		}

		public static bool operator ==(DateBasedGroupName left, DateBasedGroupName right)
		{
			return Object.Equals(left, right);
		}

		public static bool operator !=(DateBasedGroupName left, DateBasedGroupName right)
		{
			return !Object.Equals(left, right);
		}

		public static bool operator >(DateBasedGroupName left, DateBasedGroupName right)
		{
			return DateBasedGroupName.Compare(left, right) > 0;
		}

		public static bool operator <(DateBasedGroupName left, DateBasedGroupName right)
		{
			return DateBasedGroupName.Compare(left, right) < 0;
		}

		public static bool operator >=(DateBasedGroupName left, DateBasedGroupName right)
		{
			return DateBasedGroupName.Compare(left, right) >= 0;
		}

		public static bool operator <=(DateBasedGroupName left, DateBasedGroupName right)
		{
			return DateBasedGroupName.Compare(left, right) <= 0;
		}
	}
}
