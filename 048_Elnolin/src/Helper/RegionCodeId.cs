using Ellemex.Library.Helper;

namespace Elnolin.Helper {
    /// <summary>
    /// Represents the DVD/BluRay Region Codes that are possible.
    /// </summary>
    public enum RegionCodeId {
        /// <summary>
        /// Unhandled/Unknown Region code.
        /// </summary>
        RegionCodeUnknown,

        /// <summary>
        /// Region code A or 1
        /// </summary>
        RegionCode1,

        /// <summary>
        /// Region code B or 2
        /// </summary>
        RegionCode2,

        /// <summary>
        /// Region code C or 3
        /// </summary>
        RegionCode3,

        /// <summary>
        /// Region code 4
        /// </summary>
        RegionCode4,

        /// <summary>
        /// Region code 5
        /// </summary>
        RegionCode5,
        
        /// <summary>
        /// Region code 6
        /// </summary>
        RegionCode6
    }
}
