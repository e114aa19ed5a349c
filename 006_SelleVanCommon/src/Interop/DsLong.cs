using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// A long passed by reference where the API allows NULL (as IMediaSeeking.SetPositions does).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class DsLong
    {
        private long value;

        public DsLong(long value)
        {
            this.value = value;
        }

        public static implicit operator DsLong(long value)
        {
            return new DsLong(value);
        }

        public static implicit operator long(DsLong value)
        {
            return value.value;
        }
    }
}
