/*
 * Carries one place description and its coordinates as read-only values for COM clients;
 * MetadataManager.GetPlace fills it from a database row. Any of the text values may be null when
 * the matching column was NULL. Nothing is validated or changed after construction.
 */
using System;
using System.Runtime.InteropServices;

namespace SharedMetadata
{
    [Guid("0451F94E-D02A-4C78-B8CC-28A8F993CC7F")]
    [ComVisible(true)]
    public interface IPlace
    {
        String City { get; }

        String County { get; }

        String Region { get; }

        String StateDistrict { get; }

        String State { get; }

        String Country { get; }

        String DisplayName { get; }

        String OriginalName { get; }

        Double Longitude { get; }

        Double Latitude { get; }
    }

    /// <summary>
    /// ClassInterfaceType.None leaves IPlace as the only interface COM clients see on this class.
    /// </summary>
    [Guid("C2C5EA97-4F90-48B1-8509-A6D735E506B3")]
    [ClassInterface(ClassInterfaceType.None)]
    public class Place : IPlace
    {
        private String city;
        private String county;
        private String region;
        private String stateDistrict;
        private String state;
        private String country;
        private String displayName;
        private String originalName;
        private Double longitude;
        private Double latitude;

        /// <summary>
        /// Longitude comes before latitude here, the reverse of the usual pairing. Both are
        /// doubles, so swapped arguments still compile and go unnoticed; GetPlace passes them in
        /// this order.
        /// </summary>
        public Place(String city, String county, String region, String stateDistrict, String state, String country, String displayName,
            String originalName, Double longitude, Double latitude)
        {
            this.city = city;
            this.county = county;
            this.region = region;
            this.stateDistrict = stateDistrict;
            this.state = state;
            this.country = country;
            this.displayName = displayName;
            this.originalName = originalName;
            this.longitude = longitude;
            this.latitude = latitude;
        }

        public string City => city;

        public string County => county;

        public string Region => region;

        public string StateDistrict => stateDistrict;

        public string State => state;

        public string Country => country;

        public string DisplayName => displayName;

        public string OriginalName => originalName;

        public double Longitude => longitude;

        public double Latitude => latitude;
    }
}
