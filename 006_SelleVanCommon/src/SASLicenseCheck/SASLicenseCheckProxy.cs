/*
 * Declares P/Invoke entry points into a native library for account status, licence limitations,
 * account information, event sending, a lifetime flag and product information. LicenseState holds
 * the status codes SAS_GetAccountStatus returns.
 */
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows;

namespace SASLicenseCheck
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class SASLicenseCheckProxy
    {
        /// <summary>
        /// The numbers are the native return codes, so they must not be renumbered; Expired is 6
        /// even though it is listed last.
        /// </summary>
        public enum LicenseState
        {
            LicenseState_Undefined = 0,
            LicenseState_OK = 1,
            LicenseState_NoRefreshTokcen = 2,
            LicenseState_LoginFailed = 3,
            LicenseState_NoInternet = 4,
            LicenseState_GetLicenseInfoFailed = 5,
            LicenseState_UnknownError = 99,
            // The account's licence has run out (040).
            Expired = 6,
        }

        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern LicenseState SAS_GetAccountStatus(string clientkey, string id, string language, string version);

        /// <summary>
        /// The text result is written into the caller's StringBuilder, and nLen passes its size, so
        /// give the builder at least that capacity first.
        /// </summary>
        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern bool SAS_GetLimitation(string limitation, StringBuilder strWord, int nLen);

        /// <summary>
        /// info is passed by reference and filled in by the native call.
        /// </summary>
        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern bool SAS_GetAccountInformation(string clientkey, string id, string language, string version, ref SASACCOUNTINFO info);

        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern bool SAS_SendEvent(string statusName, string firstParam, string secondParam, string thirdParam);

        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern bool SAS_SetLifeTimeFlag(bool isLifeTime);

        /// <summary>
        /// Same buffer rule as SAS_GetLimitation: strBuf needs a capacity of at least nLen.
        /// </summary>
        [DllImport("SasRender.dll", CharSet = CharSet.Unicode)]
        public static extern bool SAS_GetProductInfoV2(string code, string skus, StringBuilder strBuf, int nLen);
    }
}
