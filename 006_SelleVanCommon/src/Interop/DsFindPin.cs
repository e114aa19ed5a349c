/*
 * Looks up a DirectShow filter's pins by direction and, through ByMediaType, by the major media
 * type they offer. ByDirection enumerates the pins and counts only those in the wanted direction.
 * ByMediaType asks it for index 0, 1, 2 and so on until a pin offers the type or no pin is left.
 * Every COM object that is not returned is released, and a returned pin belongs to the caller, who
 * must release it.
 */
using System;
using System.Runtime.InteropServices;

namespace SelleVan.Common.Interop
{
    /// <summary>
    /// Finds a filter's pins.
    /// </summary>
    public static class DsFindPin
    {
        /// <summary>
        /// The index-th pin (from 0) in the given direction, or null.
        /// </summary>
        public static IPin ByDirection(IBaseFilter filter, PinDirection direction, int index)
        {
            IEnumPins pins;
            // A null filter or a negative HRESULT from EnumPins gives null rather than an
            // exception.
            if (filter == null || filter.EnumPins(out pins) < 0)
            {
                return null;
            }

            try
            {
                IPin[] fetched = new IPin[1];
                // Next returns 0 only when it fetched a pin; any other result ends the walk.
                while (pins.Next(1, fetched, IntPtr.Zero) == 0)
                {
                    PinDirection pinDirection;
                    // index is decremented only for pins in the wanted direction, so index 1
                    // returns the second such pin. Pins whose direction query fails are skipped
                    // without being counted.
                    if (fetched[0].QueryDirection(out pinDirection) >= 0 && pinDirection == direction && index-- == 0)
                    {
                        return fetched[0];
                    }
                    Marshal.ReleaseComObject(fetched[0]);
                }
                return null;
            }
            finally
            {
                // Releases the enumerator on every path, including the early return of a pin.
                Marshal.ReleaseComObject(pins);
            }
        }

        /// <summary>
        /// The first pin in the given direction that offers a media type of the given major type,
        /// or null.
        /// </summary>
        public static IPin ByMediaType(IBaseFilter filter, PinDirection direction, Guid majorType)
        {
            // Each round restarts the enumeration from the first pin. For index 2, it passes two
            // matching pins before returning the third.
            for (int index = 0; ; index++)
            {
                IPin pin = ByDirection(filter, direction, index);
                if (pin == null)
                {
                    return null;
                }
                if (OffersMajorType(pin, majorType))
                {
                    return pin;
                }
                Marshal.ReleaseComObject(pin);
            }
        }

        private static bool OffersMajorType(IPin pin, Guid majorType)
        {
            IEnumMediaTypes types;
            if (pin.EnumMediaTypes(out types) < 0)
            {
                return false;
            }

            try
            {
                IntPtr[] fetched = new IntPtr[1];
                // Each fetched media type is copied into a managed AMMediaType and passed to
                // DsUtils.FreeAMMediaType. The native block is freed with FreeCoTaskMem before the
                // comparison, which reads majorType from the managed copy.
                while (types.Next(1, fetched, IntPtr.Zero) == 0)
                {
                    AMMediaType mediaType = new AMMediaType();
                    Marshal.PtrToStructure(fetched[0], mediaType);
                    DsUtils.FreeAMMediaType(mediaType);
                    Marshal.FreeCoTaskMem(fetched[0]);
                    if (mediaType.majorType == majorType)
                    {
                        return true;
                    }
                }
                return false;
            }
            finally
            {
                Marshal.ReleaseComObject(types);
            }
        }
    }
}
