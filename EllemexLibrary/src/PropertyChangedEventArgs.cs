using System;

namespace Ellemex.Library
{
    /// <summary>
    /// The old and the new value of a changed <see cref="PropertyBinding{T}"/>.
    /// </summary>
    public class PropertyChangedEventArgs<T> : EventArgs
    {
        public PropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }

        public T NewValue { get; private set; }
    }
}
