/*
 * Reports whether each media format is permitted by passing a fixed document-type code and boolean
 * flags to CheckDocTypePermission and returning its answer; the static methods hold no state and
 * need no call order.
 */
using SelleVan.AMFileExchange.App;

namespace SelleVan.Common
{
    public class DocTypePermission
    {
        public static bool IsMiniDVDEnabled()
        {
            return AMCMethods.ExpressFunc.CheckDocTypePermission(6, true, false, false, false, false);
        }

        public static bool IsDVDVideoEnabled()
        {
            return AMCMethods.ExpressFunc.CheckDocTypePermission(4, true, false, false, false, false);
        }

        public static bool IsAVCHDEnabled()
        {
            return AMCMethods.ExpressFunc.CheckDocTypePermission(14, true, false, false, false, false);
        }

        /// <summary>
        /// Same code as IsAVCHDEnabled but with the third flag set, so its answer may differ from
        /// that method's.
        /// </summary>
        public static bool IsImportAVCHDEnabled()
        {
            return AMCMethods.ExpressFunc.CheckDocTypePermission(14, true, false, true, false, false);
        }

        /// <summary>
        /// True if any of three codes is permitted; the non-short-circuit | runs all three checks
        /// even after one succeeds.
        /// </summary>
        public static bool IsDVDVREnabled()
        {
            return AMCMethods.ExpressFunc.CheckDocTypePermission(10, true, false, false, false, false) |
                    AMCMethods.ExpressFunc.CheckDocTypePermission(8, true, false, false, false, false) |
                    AMCMethods.ExpressFunc.CheckDocTypePermission(5, true, false, false, false, false);
        }

        public static bool IsBluRayEnabled()
        {
            return AMCMethods.ExpressFunc.CheckDocTypePermission(11, true, false, false, false, false);
        }

        public static bool IsMovieEnabled()
        {
            return AMCMethods.ExpressFunc.CheckDocTypePermission(9, true, false, false, false, false);
        }
    }
}
