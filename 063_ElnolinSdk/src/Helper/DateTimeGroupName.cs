namespace Elnolin.Sdk.Helper
{
    using System;
    using System.Globalization;

    /// <summary>
    /// Groups date values by year, month or day, so items from the same period compare equal and
    /// share one group header.
    /// </summary>
    public class DateTimeGroupName : IComparable, IComparable<DateTimeGroupName>
    {
        #region Constructor
        private readonly DateTime dateTime;

        /// <summary>
        /// The value goes through Convert.ToDateTime with the given provider, so strings are parsed
        /// in that culture; a null value is rejected rather than turned into DateTime.MinValue.
        /// </summary>
        public DateTimeGroupName(object value, IFormatProvider cultureInfo)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            this.dateTime = Convert.ToDateTime(value, cultureInfo);
        }

        #endregion

        #region ToString
        /// <summary>
        /// To convert the DateTimeGroupName to string
        /// </summary>
        /// <returns>Return string representation of the object.</returns>
        public override string ToString()
        {
            // Text follows CurrentCulture, not the provider passed in, so the header language can
            // differ from the parsing culture. Any value other than MonthAndYear or YearOnly falls
            // to the short date.
            switch (this.Format)
            {
                case DateTimeGroupNameFormat.MonthAndYear:
                    return this.dateTime.ToString("y", CultureInfo.CurrentCulture);

                case DateTimeGroupNameFormat.YearOnly:
                    return this.dateTime.ToString("yyyy", CultureInfo.CurrentCulture);

                default:
                    return this.dateTime.ToString("d", CultureInfo.CurrentCulture);
            }
        }
        #endregion

        #region Properties

        public DateTimeGroupNameFormat Format { get; set; }

        #endregion

        #region Object Overrides

        /// <summary>
        /// Gets a value for hash code representing the object.
        /// </summary>
        public override int GetHashCode()
        {
            // The hash comes from the displayed text, so changing Format after the object is
            // placed in a hashed collection changes its hash.
            return ToString().GetHashCode() ^ GetType().GetHashCode();
        }

        /// <summary>
        /// This method overrides base implementation, and returns
        /// whether or not the object compares equally to other. This is same as CompareTo( other ) == 0
        /// </summary>
        /// <param name="obj">Object to compare to the current object.</param>
        /// <returns>true if references are equal, or the objects contain same contents according to the format; false otherwise.</returns>
        public override bool Equals(object obj)
        {
            // Equality is ordering equality: two instances in the same year and month are equal
            // under MonthAndYear even if their days differ.
            return CompareTo(obj) == 0;
        }

        #endregion

        #region IComparable, IComparable<DateTimeGroupName> Members

        /// <summary>
        /// Compares the current instance of DateTimeGroupName <see cref="DateTimeGroupName"/> object to another instance and returns an
        /// indication of their relative values.
        /// </summary>
        /// <param name="obj">Object to compare</param>
        /// <returns>A signed number indicating the relative values of this instance and the value.</returns>
        public int CompareTo(Object obj)
        {
            // A null argument sorts before any instance.
            if (obj == null)
            {
                return 1;
            }

            DateTimeGroupName other = obj as DateTimeGroupName;
            if ((object)other == null)
            {
                // Objects of another type are compared by their display text in the current
                // culture, so the result depends on the UI language.
                return string.Compare(this.ToString(), obj.ToString(), StringComparison.CurrentCulture);
            }

            return CompareTo(other);
        }

        /// <summary>
        /// Compares the current instance of DateTimeGroupName <see cref="DateTimeGroupName"/> object to another instance and returns an
        /// indication of their relative values.
        /// </summary>
        /// <param name="other">DateTimeGroupName instance to compare</param>
        /// <returns>A signed number indicating the relative values of this instance and the value.</returns>
        public int CompareTo(DateTimeGroupName other)
        {
            if ((object)other == null)
            {
                return 1;
            }

            // Years are compared first. Only this instance's Format decides how fine the rest of
            // the comparison is, so comparing instances with different formats can be asymmetric.
            int cmp = this.dateTime.Year - other.dateTime.Year;
            if (cmp == 0)
            {
                switch (Format)
                {
                    // Under YearOnly, any two dates in the same year return 0, for example March
                    // 2020 against December 2020.
                    case DateTimeGroupNameFormat.YearOnly:
                        break;
                    case DateTimeGroupNameFormat.MonthAndYear:
                        cmp = this.dateTime.Month - other.dateTime.Month;
                        break;
                    default:
                        // DayOfYear is only compared after the years match, so leap-year offsets
                        // never mix across years. Example: 1 March 2020 is day 61 and 28 February
                        // 2020 is day 59, which gives 2.
                        cmp = this.dateTime.DayOfYear - other.dateTime.DayOfYear;
                        break;
                }
            }

            // The result is a difference, not limited to -1, 0 or 1, so callers must test only its
            // sign.
            return cmp;
        }

        /// <summary>
        /// Determines whether a specified instance of DateTimeGroupName is equal to
        /// another specified DateTimeGroupName.
        /// </summary>
        /// <param name="left">The DateTimeGroupName to compare to right.</param>
        /// <param name="right">The DateTimeGroupName to compare to left.</param>
        /// <returns>true if left and right are equal; otherwise, false.</returns>
        public static bool operator ==(DateTimeGroupName left, DateTimeGroupName right)
        {
            return Compare(left, right) == 0;
        }

        /// <summary>
        /// Determines whether a specified instance of DateTimeGroupName is not equal
        /// another specified DateTimeGroupName.
        /// </summary>
        /// <param name="left">The DateTimeGroupName to compare to right.</param>
        /// <param name="right">The DateTimeGroupName to compare to left.</param>
        /// <returns>true if left and right are NOT equal; otherwise, false.</returns>
        public static bool operator !=(DateTimeGroupName left, DateTimeGroupName right)
        {
            return Compare(left, right) != 0;
        }

        /// <summary>
        /// Determines whether a specified instance of DateTimeGroupName is less than
        /// another specified DateTimeGroupName.
        /// </summary>
        /// <param name="left">The DateTimeGroupName to compare to right.</param>
        /// <param name="right">The DateTimeGroupName to compare to left.</param>
        /// <returns>true if the left is less than right; otherwise, false.</returns>
        public static bool operator <(DateTimeGroupName left, DateTimeGroupName right)
        {
            return Compare(left, right) < 0;
        }

        /// <summary>
        /// Determines whether a specified instance of DateTimeGroupName is bigger than
        /// another specified DateTimeGroupName.
        /// </summary>
        /// <param name="left">the DateTimeGroupName to comare to right.</param>
        /// <param name="right">The DateTimeGroupName to compare to left.</param>
        /// <returns>true if the left is bigger than right; otherwise, false.</returns>
        public static bool operator >(DateTimeGroupName left, DateTimeGroupName right)
        {
            return Compare(left, right) > 0;
        }

        /// <summary>
        /// Compares two DateTimeGroupName class instances.
        /// </summary>
        /// <param name="left">Left operand.</param>
        /// <param name="right">Right operand.</param>
        /// <returns>Signed number indicating the relative value of two instances.</returns>
        private static int Compare(DateTimeGroupName left, DateTimeGroupName right)
        {
            // Two nulls are equal and null sorts first. The reference casts avoid calling back
            // into the overloaded operators.
            if ((object)left == null)
            {
                if ((object)right != null)
                {
                    return -1;
                }

                return 0;
            }

            if ((object)right != null)
            {
                return left.CompareTo(right);
            }

            return 1;
        }

        #endregion
    }
}
