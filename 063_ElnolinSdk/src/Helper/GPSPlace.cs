/*
 * Bundles a file key with a display name and address parts that run from country down to house,
 * road and postcode. Every value is set once through the constructor, and FileKey is the only
 * property with a public setter, so it alone can change afterwards.
 */
namespace Elnolin.Sdk.Helper
{
    public sealed class GPSPlace
    {
        /// <summary>
        /// Arguments are stored exactly as given, with no null or empty checks, so any address part
        /// may be null.
        /// </summary>
        public GPSPlace(long fileKey, string displayName, string country, string state, string city, string county, string suburb, string road, string house, string postcode)
        {
            FileKey = fileKey;
            DisplayName = displayName;
            Country = country;
            State = state;
            City = city;
            County = county;
            Suburb = suburb;
            Road = road;
            House = house;
            Postcode = postcode;
        }

        /// <summary>
        /// The public setter lets callers point an existing place at a different file key without
        /// rebuilding the address.
        /// </summary>
        public long FileKey { get; set; }

        public string DisplayName { get; private set; }

        public string Country { get; private set; }

        public string State { get; private set; }

        public string City { get; private set; }

        public string County { get; private set; }

        public string Suburb { get; private set; }

        public string Road { get; private set; }

        public string House { get; private set; }

        public string Postcode { get; private set; }
    }
}
