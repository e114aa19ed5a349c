/*
 * A list of typed text values that serves as both writer and reader for object serialization. Each
 * Write overload appends one unit holding the value's type and its text form. Read hands back the
 * units' text one at a time in the order they were added, using _fieldIndex as a cursor, and Reset
 * rewinds it. Serializable objects write their own fields through this same instance, so nested
 * fields sit inline in the parent's sequence. Read returns text only; turning it back into the
 * field's type is up to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace SelleVan.Common
{
    /// <summary>
    /// A record of typed values that is written and read in field order.
    /// </summary>
    internal sealed class DataRecord : List<DataRecordUnit>, ISerializer, IDeserializer
    {
        /// <summary>
        /// Index of the unit the next Read returns. It starts at 0, each Read moves it on by one
        /// and Reset sets it back; Write calls append at the end and leave it alone.
        /// </summary>
        private int _fieldIndex;

        public void Write(bool value)
        {
            // Convert.ToString without a culture uses the current culture, so decimals
            // written here may not parse under another culture.
            Add(new DataRecordUnit(typeof(bool), Convert.ToString(value)));
        }

        public void Write(byte value)
        {
            Add(new DataRecordUnit(typeof(byte), Convert.ToString(value)));
        }

        public void Write(char value)
        {
            Add(new DataRecordUnit(typeof(char), Convert.ToString(value)));
        }

        public void Write(DateTime value)
        {
            // The round-trip "o" format with invariant culture keeps full tick precision and the
            // DateTimeKind, so the text reads back the same under any culture.
            Add(new DataRecordUnit(typeof(DateTime), value.ToString("o", CultureInfo.InvariantCulture)));
        }

        public void Write(decimal value)
        {
            Add(new DataRecordUnit(typeof(decimal), Convert.ToString(value)));
        }

        public void Write(double value)
        {
            Add(new DataRecordUnit(typeof(double), Convert.ToString(value)));
        }

        public void Write(float value)
        {
            Add(new DataRecordUnit(typeof(float), Convert.ToString(value)));
        }

        public void Write(int value)
        {
            Add(new DataRecordUnit(typeof(int), Convert.ToString(value)));
        }

        public void Write(long value)
        {
            Add(new DataRecordUnit(typeof(long), Convert.ToString(value)));
        }

        public void Write(object value)
        {
            // An enumerable value adds no unit at all, so the next value written takes the
            // position this one would have had.
            if (value is IEnumerable)
            {
                return;
            }

            // A serializable object writes its own fields into this same record, so they sit
            // inline at this point in the field order.
            if (value is ISerializable)
            {
                ((ISerializable)value).Write(this);
                return;
            }

            if (value.GetType().IsEnum)
            {
                // Enums are stored by member name with the enum type as TargetType, e.g.
                // DayOfWeek.Monday becomes "Monday"; a value with no named member makes
                // Enum.GetName return null, giving null Content.
                Add(new DataRecordUnit(value.GetType(), Enum.GetName(value.GetType(), value)));
                return;
            }

            if (value.GetType().IsArray)
            {
                throw new NotSupportedException(string.Format("The array type:{0} not supported.", value.GetType().FullName));
            }

            // Only serializable objects and enums are accepted here; any other object throws.
            throw new NotImplementedException(string.Format("The {0} must be ISerializable.", value.GetType().FullName));
        }

        public void Write(sbyte value)
        {
            Add(new DataRecordUnit(typeof(sbyte), Convert.ToString(value)));
        }

        public void Write(short value)
        {
            Add(new DataRecordUnit(typeof(short), Convert.ToString(value)));
        }

        public void Write(string value)
        {
            // The string is kept as is, so a null string gives a unit with null Content.
            Add(new DataRecordUnit(typeof(string), value));
        }

        public void Write(uint value)
        {
            Add(new DataRecordUnit(typeof(uint), Convert.ToString(value)));
        }

        public void Write(ulong value)
        {
            Add(new DataRecordUnit(typeof(ulong), Convert.ToString(value)));
        }

        public void Write(ushort value)
        {
            Add(new DataRecordUnit(typeof(ushort), Convert.ToString(value)));
        }

        public void Close()
        {
        }

        public object Read()
        {
            // Throws once every unit has been returned, e.g. a record of three units allows three
            // Reads and the fourth throws until Reset is called.
            if (Count <= _fieldIndex)
            {
                throw new ArgumentOutOfRangeException("No more field.");
            }

            return this[_fieldIndex++].Content;
        }

        public void Reset()
        {
            _fieldIndex = 0;
        }
    }
}
