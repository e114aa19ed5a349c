namespace Elnolin
{
    /// <summary>
    /// A place to look up on the map: by coordinate (UseCoordinate) or by name, for the item with
    /// FileKey (-1 or 0 for none).
    /// </summary>
    public class SearchGPSInfo
    {
        public double Longitude { get; set; }

        public double Latitude { get; set; }

        public long FileKey { get; set; }

        public string Name { get; set; }

        public bool UseCoordinate { get; set; }
    }
}
