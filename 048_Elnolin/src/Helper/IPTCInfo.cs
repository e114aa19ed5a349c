namespace Elnolin.Helper
{
    /// <summary>
    /// The IPTC location of an item (PlacesInspector groups items by it).
    /// </summary>
    public class IPTCInfo
    {
        public string City { get; set; }

        public string Country { get; set; }

        public string CountryCode { get; set; }
    }
}
