using System.Runtime.InteropServices;
using System.Text;
using CymeLix.NET.NativeLayer;

namespace SASLicenseCheck
{
    /// <summary>
    /// The calls into the maker's account module (SasRender.dll) that the hub makes with its own
    /// structures (Token, Error, IMAGEGROUPREQUESTBODY beside this file): signing in to the online
    /// service fills the Token, and a photo group is registered with the AI service (its id is
    /// written to groupId, at most capacity characters). NVCommon's proxy of the same name declares
    /// neither. Without the module a call throws and nothing is had.
    /// </summary>
    public static class SASLicenseCheckProxy
    {
        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern bool SAS_Authenticate(ref Token token);

        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern bool EllemexAI_QueryImageGroup(ref AINativeWrapper.DEFAULTREQUESTHEADERS headers,
            IMAGEGROUPREQUESTBODY[] bodies, int count, ref Error error, StringBuilder groupId, int capacity);
    }
}
