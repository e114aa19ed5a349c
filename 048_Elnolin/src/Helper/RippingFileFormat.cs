namespace Elnolin.Helper
{
    /// <summary>
    /// The output format of a CD rip (RippingParameterEventArgs.TargetType). No format is named
    /// anywhere, so none is listed.
    /// </summary>
    public enum RippingFileFormat
    {
    }
}
