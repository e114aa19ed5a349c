using System;
using System.Linq;

namespace CalmeVan
{
    // Summary:
    //     represents property element data types. It replaces System.Drawing.Imaging.PropertyItemInternalType
    //     and can have also values from TXMPPropertyItemTypes
    public static class PropertyItemConstantTypes
    {
        //
        // Summary:
        //     The System.Drawing.Imaging.PropertyItem object's System.Drawing.Imaging.PropertyItem.Value
        //     member points to an ASCII string.
        public static Int16 ASCII = 2;
        //
        // Summary:
        //     The System.Drawing.Imaging.PropertyItem object's System.Drawing.Imaging.PropertyItem.Value
        //     member points to an array of unsigned short (16-bit) integers.
        public static Int16 UnsignedShort = 3;
        //
        // Summary:
        //     The System.Drawing.Imaging.PropertyItem object's System.Drawing.Imaging.PropertyItem.Value
        //     member points to an array of unsigned long (32 bit) integers.
        public static Int16 UnsignedLong =4;
        //
        // Summary:
        //     The System.Drawing.Imaging.PropertyItem object's System.Drawing.Imaging.PropertyItem.Value
        //     member points to an array of rational types (64-bits or 8 bytes). The first 32
        //     bits designate the numerator. The second 32 bits designate the denominator.
        public static Int16 Rational = 5;
        //
        // Summary:
        //     The System.Drawing.Imaging.PropertyItem object's System.Drawing.Imaging.PropertyItem.Value
        //     member points to an array of signed long (32 bit) integers.
        public static Int16 SignedLong = 9;
    }
}
