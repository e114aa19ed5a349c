namespace Elnolin.Sdk.Interfaces
{
    /// <summary>
    /// Use this interface on data sources if they should provide the
    /// Add To feature.
    /// </summary>
    public interface IAddToApplicable
    {
        /// <summary>
        /// Gets a value indicating whether this data sources can
        /// apply the Add To feature.
        /// </summary>
        bool CanApplyAddTo { get; }
    }
}
