namespace Ellemex.FileScannerLib
{
  /// <summary>
  /// How close positions must be to count as one place when PlaceAnalyzeTask groups files.
  /// </summary>
  public class PlaceMatchParameter
  {
    public PlaceMatchParameter()
    {
      MaxDistance = 1000;
    }

    /// <summary>
    /// A file within this many metres of a file of a place joins that place.
    /// </summary>
    public double MaxDistance { get; set; }
  }
}
