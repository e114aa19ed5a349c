namespace Elnolin.Sdk.Helper
{
    using System.Collections.Generic;
    using Ellemex.License;

    /// <summary>
    /// Extensions for walking serials exposed by an index-based setup API.
    /// </summary>
    public static class LicenseExtensions
    {
        /// <summary>
        /// Get all serial numbers from license setup.
        /// </summary>
        /// <param name="licenseSetup">The <see cref="ILicenseSetup"/>.</param>
        /// <returns>Collection of serial numbers.</returns>
        public static IEnumerable<IAbstractSerialNumber> GetAbstractSerialNumbers(this ILicenseSetup licenseSetup)
        {
            // The setup gives no count, so indexes are read until the first null. A null in the
            // middle ends the sequence early. This is lazy and queries the setup again on each
            // enumeration.
            for (uint i = 0; ; i++)
            {
                var serial = licenseSetup.GetAbstractSerialNumber(i);
                if (serial == null)
                {
                    yield break;
                }

                yield return serial;
            }
        }
    }
}
