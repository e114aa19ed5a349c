// Stand-in for the duplicate finder's native similar-image engine. It reads each image with
// System.Drawing, reduces it to a 128-bit fingerprint (a difference hash: 9x8 grey levels, one
// bit per neighbour comparison, and a mean hash: 8x8 grey levels, one bit per cell brighter than
// the mean, so that smooth pictures with few edges still differ by their layout) and calls two
// pictures similar when the share of equal bits reaches the threshold. Pictures are sorted into the caller's modes: the same picture in another format
// ("Similar.Formats"), the same picture at another size ("Similar.Resized"), shots taken within
// the time interval ("Similar.SeriesImage"), shots taken at the same place ("Similar.Location",
// with the place of each group) and the other similar pictures ("Similar.Motive").
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace DupProxy
{
    public class SimilarScaner : IDisposable
    {
        public const string Formats = "Similar.Formats";
        public const string Resized = "Similar.Resized";
        public const string SeriesImage = "Similar.SeriesImage";
        public const string Location = "Similar.Location";
        public const string Motive = "Similar.Motive";

        // Used when the caller gives no threshold (0 or less); thresholds are in percent.
        private const double DefaultSimilarity = 90;
        // Pictures this close count as the same picture (formats; sizes on the mean hash alone).
        private const double SamePicture = 97;
        // Shots within this distance count as taken at the same place.
        private const double SamePlaceMeters = 100;

        private class Picture
        {
            public List<string> Paths;
            public ulong Hash;
            public ulong MeanHash;
            public int Width;
            public int Height;
            public DateTime? Taken;
            public Tuple<double, double> Place;
        }

        private readonly Dictionary<string, List<List<List<string>>>> results = new Dictionary<string, List<List<List<string>>>>();
        private readonly Dictionary<string, List<Tuple<double, double>>> positions = new Dictionary<string, List<Tuple<double, double>>>();
        private double similarityWithDate = DefaultSimilarity;
        private double similarityWithoutDate = DefaultSimilarity;
        private double similarityWithDistance = DefaultSimilarity;
        private double timeInterval;
        private volatile bool isStopped;

        public static IEnumerable<string> Modes
        {
            get { return new[] { Formats, Resized, SeriesImage, Location, Motive }; }
        }

        public bool IsStopped
        {
            get { return isStopped; }
        }

        /// <summary>Thresholds in percent of equal hash bits; 0 or less keeps the engine's own.</summary>
        public void SetSimilarity(float withDate, float withoutDate, float withDistance)
        {
            similarityWithDate = withDate > 0 ? withDate : DefaultSimilarity;
            similarityWithoutDate = withoutDate > 0 ? withoutDate : DefaultSimilarity;
            similarityWithDistance = withDistance > 0 ? withDistance : DefaultSimilarity;
        }

        /// <summary>Shots taken at most this many seconds apart form a series.</summary>
        public void SetTimeInterval(float seconds)
        {
            timeInterval = Math.Max(0, seconds);
        }

        public void Stop()
        {
            isStopped = true;
        }

        public void Dispose()
        {
            results.Clear();
            positions.Clear();
        }

        /// <summary>
        /// Compares the pictures. Each entry is one picture: a list of the paths of its exact
        /// copies (one path when it has none). Unreadable files are left out.
        /// </summary>
        public void Scan(List<List<string>> pictures)
        {
            results.Clear();
            positions.Clear();
            var read = new List<Picture>();
            foreach (var paths in pictures)
            {
                if (isStopped)
                {
                    return;
                }
                var picture = Read(paths);
                if (picture != null)
                {
                    read.Add(picture);
                }
            }

            // Largest first: a resized group starts from its original, whichever order the pictures came in.
            var left = read.OrderByDescending(p => (long)p.Width * p.Height).ToList();
            // Scaling changes the difference hash of smooth areas, so a copy at another size is matched on the mean hash (the layout).
            // It is grouped first: the formats grouping would otherwise take its picture away from it.
            Take(Resized, left, (a, b) => 100.0 * (64 - DifferentBits(a.MeanHash, b.MeanHash)) / 64 >= SamePicture && (a.Width != b.Width || a.Height != b.Height));
            // The formats pass keeps the resized groups' originals (a picture can have copies of both kinds) and drops only their copies.
            var copies = new HashSet<List<string>>(results[Resized].SelectMany(g => g.Skip(1)));
            var pool = read.Where(p => !copies.Contains(p.Paths)).ToList();
            Take(Formats, pool, (a, b) => Similarity(a, b) >= SamePicture && !SameExtension(a, b));
            left.RemoveAll(p => !pool.Contains(p));
            if (timeInterval > 0)
            {
                Take(SeriesImage, left, (a, b) => a.Taken.HasValue && b.Taken.HasValue
                    && Math.Abs((a.Taken.Value - b.Taken.Value).TotalSeconds) <= timeInterval && Similarity(a, b) >= similarityWithDate);
            }
            Take(Location, left, (a, b) => a.Place != null && b.Place != null
                && Meters(a.Place, b.Place) <= SamePlaceMeters && Similarity(a, b) >= similarityWithDistance);
            Take(Motive, left, (a, b) => Similarity(a, b) >= similarityWithoutDate);
        }

        public List<List<List<string>>> GetSimilarResult(string mode)
        {
            List<List<List<string>>> list;
            return results.TryGetValue(mode, out list) ? list : new List<List<List<string>>>();
        }

        /// <summary>The place (latitude, longitude) of each group of the mode, by group index.</summary>
        public List<Tuple<double, double>> GetPositions(string mode)
        {
            List<Tuple<double, double>> list;
            return positions.TryGetValue(mode, out list) ? list : null;
        }

        /// <summary>
        /// Groups the pictures that match the first picture of a group (single-link from a seed,
        /// in the order given); grouped pictures leave the pool.
        /// </summary>
        private void Take(string mode, List<Picture> pool, Func<Picture, Picture, bool> match)
        {
            var groups = new List<List<List<string>>>();
            var places = new List<Tuple<double, double>>();
            for (int i = 0; i < pool.Count && !isStopped; i++)
            {
                var seed = pool[i];
                var members = pool.Skip(i + 1).Where(p => match(seed, p)).ToList();
                if (members.Count == 0)
                {
                    continue;
                }
                members.Insert(0, seed);
                groups.Add(members.Select(p => p.Paths).ToList());
                places.Add(seed.Place);
                foreach (var member in members.Skip(1))
                {
                    pool.Remove(member);
                }
                pool.RemoveAt(i);
                i--;
            }
            results[mode] = groups;
            if (mode == Location)
            {
                positions[mode] = places;
            }
        }

        private static bool SameExtension(Picture a, Picture b)
        {
            return string.Equals(Path.GetExtension(a.Paths[0]), Path.GetExtension(b.Paths[0]), StringComparison.OrdinalIgnoreCase);
        }

        private static int DifferentBits(ulong a, ulong b)
        {
            ulong diff = a ^ b;
            int bits = 0;
            while (diff != 0)
            {
                diff &= diff - 1;
                bits++;
            }
            return bits;
        }

        /// <summary>Percent of equal bits of the two fingerprints (both hashes).</summary>
        private static double Similarity(Picture a, Picture b)
        {
            int bits = DifferentBits(a.Hash, b.Hash) + DifferentBits(a.MeanHash, b.MeanHash);
            return 100.0 * (128 - bits) / 128;
        }

        private static double Meters(Tuple<double, double> a, Tuple<double, double> b)
        {
            const double earth = 6371000;
            double lat1 = a.Item1 * Math.PI / 180, lat2 = b.Item1 * Math.PI / 180;
            double dLat = lat2 - lat1, dLon = (b.Item2 - a.Item2) * Math.PI / 180;
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * earth * Math.Asin(Math.Min(1, Math.Sqrt(h)));
        }

        private static Picture Read(List<string> paths)
        {
            if (paths == null || paths.Count == 0)
            {
                return null;
            }
            try
            {
                using (var image = Image.FromFile(paths[0]))
                {
                    return new Picture
                    {
                        Paths = paths,
                        Hash = HashOf(image),
                        MeanHash = MeanHashOf(image),
                        Width = image.Width,
                        Height = image.Height,
                        Taken = TakenOf(image),
                        Place = PlaceOf(image),
                    };
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>Difference hash: 9x8 grey levels, a bit set where a pixel is brighter than its right neighbour.</summary>
        private static ulong HashOf(Image image)
        {
            using (var small = Shrink(image, 9, 8))
            {
                ulong hash = 0;
                int bit = 0;
                for (int y = 0; y < 8; y++)
                {
                    for (int x = 0; x < 8; x++)
                    {
                        if (Grey(small.GetPixel(x, y)) > Grey(small.GetPixel(x + 1, y)))
                        {
                            hash |= 1UL << bit;
                        }
                        bit++;
                    }
                }
                return hash;
            }
        }

        /// <summary>Mean hash: 8x8 grey levels, a bit set where a cell is brighter than the mean of all cells.</summary>
        private static ulong MeanHashOf(Image image)
        {
            using (var small = Shrink(image, 8, 8))
            {
                var grey = new double[64];
                for (int i = 0; i < 64; i++)
                {
                    grey[i] = Grey(small.GetPixel(i % 8, i / 8));
                }
                double mean = grey.Average();
                ulong hash = 0;
                for (int i = 0; i < 64; i++)
                {
                    if (grey[i] > mean)
                    {
                        hash |= 1UL << i;
                    }
                }
                return hash;
            }
        }

        /// <summary>
        /// Halves the picture step by step before the last reduction, so that each cell averages its whole area and a
        /// copy at another size gets the same cells (one reduction straight to a few pixels only samples a few).
        /// </summary>
        private static Bitmap Shrink(Image image, int width, int height)
        {
            if (image.Width >= 4 * width && image.Height >= 4 * height)
            {
                using (var half = Shrink(image, image.Width / 2, image.Height / 2))
                {
                    return Shrink(half, width, height);
                }
            }
            var small = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(small))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                g.DrawImage(image, 0, 0, width, height);
            }
            return small;
        }

        private static double Grey(Color c)
        {
            return 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;
        }

        // EXIF DateTimeOriginal (0x9003), "yyyy:MM:dd HH:mm:ss".
        private static DateTime? TakenOf(Image image)
        {
            var item = image.PropertyItems.FirstOrDefault(p => p.Id == 0x9003);
            if (item == null || item.Value == null)
            {
                return null;
            }
            DateTime taken;
            string text = Encoding.ASCII.GetString(item.Value).TrimEnd('\0');
            return DateTime.TryParseExact(text, "yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out taken) ? taken : (DateTime?)null;
        }

        // EXIF GPS latitude/longitude (tags 1-4) in degrees, south and west negative.
        private static Tuple<double, double> PlaceOf(Image image)
        {
            var items = image.PropertyItems;
            var latRef = items.FirstOrDefault(p => p.Id == 1);
            var lat = items.FirstOrDefault(p => p.Id == 2);
            var lonRef = items.FirstOrDefault(p => p.Id == 3);
            var lon = items.FirstOrDefault(p => p.Id == 4);
            if (lat == null || lon == null || lat.Value.Length < 24 || lon.Value.Length < 24)
            {
                return null;
            }
            double latitude = Degrees(lat.Value), longitude = Degrees(lon.Value);
            if (latRef != null && latRef.Value.Length > 0 && latRef.Value[0] == 'S')
            {
                latitude = -latitude;
            }
            if (lonRef != null && lonRef.Value.Length > 0 && lonRef.Value[0] == 'W')
            {
                longitude = -longitude;
            }
            return Tuple.Create(latitude, longitude);
        }

        private static double Degrees(byte[] value)
        {
            double result = 0;
            for (int i = 0; i < 3; i++)
            {
                uint num = BitConverter.ToUInt32(value, i * 8);
                uint den = BitConverter.ToUInt32(value, i * 8 + 4);
                if (den != 0)
                {
                    result += (double)num / den / Math.Pow(60, i);
                }
            }
            return result;
        }
    }
}
