namespace NorveBex.Model
{
    /// <summary>
    /// How many times the drive is overwritten before it is formatted.
    /// </summary>
    public enum SecureDeleteAlgorithm
    {
        OnePass,
        ThreePasses,
        SevenPasses,
    }
}
