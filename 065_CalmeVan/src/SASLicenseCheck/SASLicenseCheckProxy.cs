/*
 * Declares P/Invoke entry points into SasRender.dll that report an account's license state and
 * read its limits, with strings marshaled as UTF-16. Callers pass a client key, id, language and
 * version, and get back a LicenseState code, a filled StringBuilder or a filled SASACCOUNTINFO.
 */
using System.Text;
using System.Resources;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using CalmeVan.Communication;
using CalmeVan.Resources;
using static CalmeVan.Utility;

namespace SASLicenseCheck
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class SASLicenseCheckProxy
    {
        public enum LicenseState
        {
            LicenseState_Undefined = 0,
            LicenseState_OK = 1,
            LicenseState_NoRefreshTokcen = 2,
            LicenseState_LoginFailed = 3,
            LicenseState_NoInternet = 4,
            LicenseState_GetLicenseInfoFailed = 5,
            LicenseState_UnknownError = 99
        };

        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern LicenseState SAS_GetAccountStatus(string clientkey, string id, string language, string version);


        /// <summary>
        /// strWord is the buffer the native function writes into, and nLen tells it that buffer's
        /// size.
        /// </summary>
        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern bool SAS_GetLimitation([MarshalAs(UnmanagedType.LPWStr)] string limitation, StringBuilder strWord, int nLen);

        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern bool SAS_GetAccountInformation(string clientkey, string id, string language, string version, ref SASACCOUNTINFO info);
    }
}
