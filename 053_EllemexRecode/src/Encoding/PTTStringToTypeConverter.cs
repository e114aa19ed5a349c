/*
 * Maps strings to values of T through the inherited dictionary. Any key that was never added
 * converts to the default given at construction.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.Recode.Encoding
{
	internal class PttStringToTypeConverter<T> : Dictionary<string, T>
	{
        private T _defValue;
		public PttStringToTypeConverter(T defValue)
		{
            _defValue = defValue;
		}

		public T Convert(string value)
		{
            T result;
			if (!this.TryGetValue(value, out result))
				result = _defValue;
			return result;
		}
	}
}
