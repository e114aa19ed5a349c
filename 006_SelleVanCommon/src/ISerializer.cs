using System;

namespace SelleVan.Common
{
    /// <summary>
    /// Receives the fields of an <see cref="ISerializable"/> object, one value at a time, in order.
    /// </summary>
    public interface ISerializer
    {
        void Write(bool value);

        void Write(byte value);

        void Write(char value);

        void Write(DateTime value);

        void Write(decimal value);

        void Write(double value);

        void Write(float value);

        void Write(int value);

        void Write(long value);

        void Write(object value);

        void Write(sbyte value);

        void Write(short value);

        void Write(string value);

        void Write(uint value);

        void Write(ulong value);

        void Write(ushort value);

        void Close();
    }
}
