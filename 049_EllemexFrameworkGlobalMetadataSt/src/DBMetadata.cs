using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ellemex.Framework.GlobalMetadataStore
{
    /// <summary>
    /// Values of one MediaObject row, keyed by column name. As a template for a query the keys
    /// name the wanted columns; as values to store they name the columns to write.
    /// </summary>
    class DBMetadata
    {
        public DBMetadata()
        {
            this.AvailableValues = new Dictionary<string, object>();
        }

        public Dictionary<string, object> AvailableValues { get; private set; }

        public string ObjectId
        {
            get { return this.GetValue("ObjectId") as string; }
        }

        public byte[] Metadata
        {
            get { return this.GetValue("Metadata") as byte[]; }
        }

        public byte[] ExtractedFields
        {
            get { return this.GetValue("ExtractedFields") as byte[]; }
        }

        public byte[] DeletedFields
        {
            get { return this.GetValue("DeletedFields") as byte[]; }
        }

        public byte[] SourceTypes
        {
            get { return this.GetValue("SourceTypes") as byte[]; }
        }

        public long? LastChangeIndex
        {
            get { return this.GetValue("LastChangedIndex") as long?; }
        }

        /// <summary>
        /// Converts a column value read from the database into the value type of the column:
        /// flags to bool, FileModificationTime to DateTime, ExtractorVersion to int.
        /// </summary>
        public static object ConvertToValue(string key, object dbValue)
        {
            switch (key)
            {
                case "IsDeleted":
                case "IsPoisoned":
                case "IsLimitedByLicense":
                    return Convert.ToInt64(dbValue, CultureInfo.InvariantCulture) != 0;
                case "FileModificationTime":
                    return DateTime.FromBinary(Convert.ToInt64(dbValue, CultureInfo.InvariantCulture));
                case "ExtractorVersion":
                    return Convert.ToInt32(dbValue, CultureInfo.InvariantCulture);
                default:
                    return dbValue;
            }
        }

        /// <summary>
        /// Writes a value as it stands in a SQL statement. A blob becomes the parameter named after
        /// its column (the adapter binds it), a string a quoted literal, a flag 1 or 0, a time its
        /// binary form, null the keyword null.
        /// </summary>
        public static string ConvertToString(string key, object value)
        {
            if (value == null)
            {
                return "null";
            }
            if (value is byte[])
            {
                return "@" + key;
            }
            if (value is string)
            {
                return "'" + ((string)value).Replace("'", "''") + "'";
            }
            if (value is bool)
            {
                return (bool)value ? "1" : "0";
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToBinary().ToString(CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private object GetValue(string key)
        {
            object value;
            this.AvailableValues.TryGetValue(key, out value);
            return value;
        }
    }
}
