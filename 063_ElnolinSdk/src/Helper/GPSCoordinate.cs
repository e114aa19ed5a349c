/*
 * Holds a latitude and longitude pair that can be set only through a constructor, and tests
 * whether the point falls inside a rectangular extent. To do that it shifts each value by whole
 * turns of 360, so extents that cross the wrap point can still be tested.
 */
using System;

namespace Elnolin.Sdk.Helper
{
    public sealed class GPSCoordinate
    {
        public GPSCoordinate(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public GPSCoordinate(GPSCoordinate original)
        {
            if (original == null) throw new ArgumentNullException(nameof(original));
            Latitude = original.Latitude;
            Longitude = original.Longitude;
        }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }

        /// <summary>
        /// Each value is shifted by 360 until it lies in [left, left+360] or [bottom, bottom+360],
        /// so the lower bounds hold by construction and only right and top are compared. For
        /// example, longitude -170 with left 170 and right 190 becomes 190 and passes.
        /// </summary>
        public bool IsInExtension(double left, double right, double bottom, double top)
        {
            var longitude = Longitude;
            while (longitude < left)
                longitude += 360;
            while (longitude > left + 360)
                longitude -= 360;

            var latitude = Latitude;
            while (latitude < bottom)
                latitude += 360;
            while (latitude > bottom + 360)
                latitude -= 360;

            return (longitude <= right) & (latitude <= top);
        }
    }
}
