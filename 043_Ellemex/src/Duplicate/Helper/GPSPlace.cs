/*
 * Holds the address parts of one reverse-geocoded location, from country code down to city. All
 * values are set once in the constructor, and any of them may be null when the lookup did not
 * supply that part.
 */
namespace Ellemex.Duplicate.Helper
{
    public class GPSPlace
    {
        public GPSPlace(string countryCode, string country, string state, string stateDistrict, string region, string county, string city)
        {
            CountryCode = countryCode;
            Country = country;
            State = state;
            StateDistrict = stateDistrict;
            Region = region;
            County = county;
            City = city;
        }

        public string CountryCode { get; private set; }
        public string Country { get; private set; }
        public string State { get; private set; }
        public string StateDistrict { get; private set; }
        public string Region { get; private set; }
        public string County { get; private set; }
        public string City { get; private set; }
    }
}
