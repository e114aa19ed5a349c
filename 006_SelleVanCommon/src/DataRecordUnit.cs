/*
 * Holds one value of a record as text, with the type it was written from and a name used in its
 * column name. Without a given name, a static counter names units "1", "2", "3" and so on across
 * all records in the process.
 */
using System;

namespace SelleVan.Common
{
    /// <summary>
    /// One typed value of a data record.
    /// </summary>
    internal sealed class DataRecordUnit
    {
        private static int _counter;

        public Type TargetType { get; set; }

        public string Content { get; set; }

        public string FriendlyName { get; set; }

        public DataRecordUnit(Type targetType, string value, string friendlyName)
        {
            TargetType = targetType;
            Content = value;
            FriendlyName = friendlyName;
        }

        public DataRecordUnit(Type targetType, string value)
        {
            TargetType = targetType;
            Content = value;
            FriendlyName = Convert.ToString(++_counter);
        }
    }
}
