/*
 * A dictionary from raw container values to typed values, with a default for each direction.
 * Convert returns defValue for an unknown key, and ConvertBack scans the entries and returns the
 * key of the first equal value, or defKey when none matches.
 */
using System.Collections.Generic;

namespace Ellemex.Recode.Encoding.PTT
{
    public class PropertyConverter<T1, T2> : Dictionary<T1, T2>
    {
        #region Fields

        private T1 _defKey;
        private T2 _defValue;
        #endregion

        #region Constructor

        public PropertyConverter(T1 defKey, T2 defValue)
        {
            _defKey = defKey;
            _defValue = defValue;
        }
        #endregion

        public T2 Convert(object value)
        {
            T2 result;
            if (!TryGetValue((T1)value, out result))
                return _defValue;
            return result;
        }

        public object ConvertBack(T2 value)
        {
            foreach (KeyValuePair<T1, T2> pair in this)
            {
                if (pair.Value.Equals(value))
                    return pair.Key;
            }
            return _defKey;
        }
    }
}
