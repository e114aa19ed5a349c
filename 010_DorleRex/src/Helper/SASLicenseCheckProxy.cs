using System.Runtime.InteropServices;
using SASLicenseCheck;

namespace DorleRex.Helper
{
    /// <summary>
    /// The call into the maker's account module (SasRender.dll) that this program makes and NVCommon's
    /// SASLicenseCheck.SASLicenseCheckProxy doesn't declare: signing in to the online service fills the
    /// program's Token. Without the module the call throws and no token is had.
    /// </summary>
    public static class SASLicenseCheckProxy
    {
        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern bool SAS_Authenticate(ref Token token);
    }
}
