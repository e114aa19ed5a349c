using System.Runtime.InteropServices;

namespace CalmeVan.NativeWrapper
{
    /// <summary>
    /// Declarations for the native account and licence library (SasRender.dll) that
    /// SASLicenseCheckProxy does not hold.
    /// </summary>
    public static class SASLicenseCheckWrapper
    {
        /// <summary>
        /// Points the library at the maker's test servers; it must be called before any other
        /// call.
        /// </summary>
        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern void SAS_UseTestServer();

        /// <summary>
        /// Fills the signed-in account's token.
        /// </summary>
        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern bool SAS_Authenticate(ref Token token);
    }
}
