using System;
using System.Globalization;

namespace Elnolin.Plugin.FaceScannerLib
{
    /// <summary>
    /// Face location.
    /// </summary>
    public class FaceLocation
    {
        /// <summary>
        /// IsOverlapWith needs the shared area to exceed 55% of this location's area.
        /// </summary>
        private const double overlapsPercent = 0.55;

        #region Properties(4)

        /// <summary>
        /// Gets or sets the x.
        /// </summary>
        /// <value>
        /// The x.
        /// </value>
        public double X { get; set; }

        /// <summary>
        /// Gets or sets the y.
        /// </summary>
        /// <value>
        /// The y.
        /// </value>
        public double Y { get; set; }

        /// <summary>
        /// Gets or sets the width.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public int Width { get; set; }

        /// <summary>
        /// Gets or sets the height.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public int Height { get; set; }

        #endregion Properties
        #region Methods(6)

        // Public Methods (5) 

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}", X, Y, Width, Height);
        }
        /// <summary>
        /// Equal location with another.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        public bool EqualLocation(FaceLocation other)
        {
            if (other == null)
            {
                return false;
            }

            // X and Y match within 0.01, while width and height must be exact.
            return Math.Abs(X - other.X) < 0.01 && Math.Abs(Y - other.Y) < 0.01 && Width == other.Width && Height == other.Height;
        }

        /// <summary>
        /// Parses the specified location.
        /// </summary>
        /// <param name="location">The lcoation.</param>
        /// <returns></returns>
        public static FaceLocation Parse(string location)
        {
            if (!string.IsNullOrEmpty(location))
            {
                // Uses invariant culture to match ToString. Fields past the fourth are ignored,
                // fewer than four gives null, and a non-numeric field throws.
                string[] elem = location.Split(',');
                if (elem != null && elem.Length >= 4)
                {
                    return new FaceLocation
                    {
                        X = double.Parse(elem[0], CultureInfo.InvariantCulture),
                        Y = double.Parse(elem[1], CultureInfo.InvariantCulture),
                        Width = int.Parse(elem[2], CultureInfo.InvariantCulture),
                        Height = int.Parse(elem[3], CultureInfo.InvariantCulture)
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// Updates the location to photo size if the location extend the photo size.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="photoWidth">Width of the photo.</param>
        /// <param name="photoHeight">Height of the photo.</param>
        public static void UpdateLocationToPhotoSize(FaceLocation location, int photoWidth, int photoHeight)
        {
            if (location == null)
            {
                return;
            }

            // The origin is clamped first, then the size is trimmed to the photo edge. For
            // example, X = -10 and Width = 50 in a 30-wide photo gives X = 0 and Width = 30.
            if (location.X < 0)
            {
                location.X = 0;
            }

            if (location.Y < 0)
            {
                location.Y = 0;
            }

            if (location.X + location.Width > photoWidth)
            {
                // Truncates. For example, photo width 100 and X = 60.7 give Width = 39.
                location.Width = (int)(photoWidth - location.X);
            }

            if (location.Y + location.Height > photoHeight)
            {
                location.Height = (int)(photoHeight - location.Y);
            }
        }

        /// <summary>
        /// Checks the location range.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <param name="photoWidth">Width of the photo.</param>
        /// <param name="photoHeight">Height of the photo.</param>
        /// <returns></returns>
        public static bool CheckLocationRange(FaceLocation location, int photoWidth, int photoHeight)
        {
            if (location == null)
            {
                return false;
            }

            // Every edge must lie inside the photo, and touching an edge is allowed.
            return location.X >= 0 && location.X + location.Width <= photoWidth && location.Y >= 0 && location.Y + location.Height <= photoHeight;
        }
        /// <summary>
        /// Determines whether [is overlap with] [the specified other location].
        /// </summary>
        /// <param name="otherLocation">The other location.</param>
        /// <returns>
        /// 	<c>true</c> if [is overlap with] [the specified other location]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsOverlapWith(FaceLocation otherLocation)
        {
            var intersectLocation = Intersect(this, otherLocation);
            // Reference check against Empty, which Intersect returns when the boxes do not
            // overlap.
            if (intersectLocation == FaceLocation.Empty)
            {
                return false;
            }

            int intersectArea = intersectLocation.Width * intersectLocation.Height;
            int thisArea = Width * Height;

            // Measured against this area, so it is not symmetric. A 10x10 box inside a 20x20 box
            // scores 100/100 from the small side and 100/400 from the large one.
            return ((double)intersectArea / thisArea) > overlapsPercent;
        }

        /// <summary>
        /// Gets the intersect location.
        /// </summary>
        /// <param name="location1">The location1.</param>
        /// <param name="location2">The location2.</param>
        /// <returns></returns>
        private static FaceLocation Intersect(FaceLocation location1, FaceLocation location2)
        {
            // Start is the larger left edge and end is the smaller right edge. The same holds for
            // Y below.
            double start1 = (location1.X >= location2.X) ? location1.X : location2.X;
            double end1 = (location1.X + location1.Width >= location2.X + location2.Width) ? location2.X + location2.Width : location1.X + location1.Width;
            // Boxes that only touch or do not meet give Empty.
            if (end1 - start1 < Double.Epsilon)
            {
                return FaceLocation.Empty;
            }

            double start2 = (location1.Y >= location2.Y) ? location1.Y : location2.Y;
            double end2 = (location1.Y + location1.Height >= location2.Y + location2.Height) ? location2.Y + location2.Height : location1.Y + location1.Height;
            if (end2 - start2 < Double.Epsilon)
            {
                return FaceLocation.Empty;
            }

            // Sizes round to nearest. For example, 12.6 becomes 13.
            return new FaceLocation { X = start1, Y = start2, Width = (int)(end1 - start1 + 0.5), Height = (int)(end2 - start2 + 0.5) };
        }

        #endregion Methods

        /// <summary>
        /// Gets the location empty.
        /// </summary>
        /// <value>
        /// The empty.
        /// </value>
        public static readonly FaceLocation Empty = new FaceLocation { X = 0, Y = 0, Width = 0, Height = 0 };
    }

    /// <summary>
    /// Face.
    /// </summary>
    public class Face
    {
        #region Properties(3)

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public long FaceKey { get; set; }

        /// <summary>
        /// Gets or sets the m ID.
        /// </summary>
        /// <value>
        /// The m ID.
        /// </value>
        public string Guid { get; set; }

        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>
        /// The location.
        /// </value>
        public FaceLocation Location { get; set; }

        #endregion Properties
    }
}
