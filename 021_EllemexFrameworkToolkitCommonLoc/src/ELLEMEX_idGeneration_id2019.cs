/*
 * Holds the 2019 generation's fixed locations as literals: folder names, registry paths relative
 * to a hive, and one entry per application in the single product line. Each entry reports an id, a
 * name, a registry subkey and a folder. Each registry class returns the same path for HKLM and
 * HKCU. Application keys are formed by joining REGISTRY_APPLICATIONS with an entry's subkey, so
 * the generation segment comes from the subkey rather than the root. Neither GENERATION_id2019 nor
 * its line is partial, so this is the full 2019 set.
 */
namespace Ellemex.Framework.Toolkit.CommonLocationsData {
    internal static partial class ELLEMEX {
        public static class GENERATION_id2019 {
            public static string id { get { return "2019"; } }
            public static string name { get { return "Ellemex 2019"; } }

            public static class PRODUCT_LINE_Ellemex2019Suite {
                /// <summary>
                /// The line id 1034 continues after the 2018 line's 1033.
                /// </summary>
                public static string id { get { return "1034"; } }
                public static string name { get { return "Ellemex2019Suite"; } }

                public static class FOLDERS {
                    public static string ALLUSERS { get { return @"Ellemex"; } }
                    public static string CURRENTUSER { get { return @"Ellemex"; } }
                    public static string SHARED_FOR_ALL { get { return @"Ellemex\Shared"; } }
                    /// <summary>
                    /// Compared with 2018, only the generation segment changes. SHARED_FOR_ALL and
                    /// the two user folder values are identical.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return @"Ellemex\Ellemex 2019\Shared"; } }
                }

                public static class REGISTRY_SHARED_FOR_ALL {
                    public static string HKLM { get { return @"Software\Ellemex\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Shared"; } }
                }

                public static class REGISTRY_SHARED_FOR_LINES {
                    /// <summary>
                    /// This key equals "Software\" plus FOLDERS.SHARED_FOR_GENERATION, so the
                    /// folder tree and the registry tree mirror each other for generation-shared
                    /// data.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2019\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2019\Shared"; } }
                }

                public static class REGISTRY_SHARED_FOR_APPLICATIONS {
                    /// <summary>
                    /// The line segment "Ellemex2019Suite" has no space, unlike the generation
                    /// segment "Ellemex 2019" before it. Adding a generation means editing both
                    /// forms.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2019\Ellemex2019Suite\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2019\Ellemex2019Suite\Shared"; } }
                }

                public static class REGISTRY_INSTALLATION {
                    /// <summary>
                    /// A sibling of "Shared" under the generation key, independent of the line
                    /// name.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2019\Installation"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2019\Installation"; } }
                }

                public static class REGISTRY_APPLICATIONS {
                    /// <summary>
                    /// The root is the same in 2018, 2019 and 2020. For id 215, joining with a
                    /// backslash gives "Software\Ellemex\Ellemex 2019\Ellemex Burning ROM".
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex"; } }
                    public static string HKCU { get { return @"Software\Ellemex"; } }
                }

                public static class APPLICATION_id63 {
                    /// <summary>
                    /// Entries 63, 99, 128, 155 and 157 have subkeys without a generation segment
                    /// and keep their 2018 ids. They therefore resolve to the same key in either
                    /// generation.
                    /// </summary>
                    public static string id { get { return "63"; } }
                    public static string name { get { return "EllemexControlCenter"; } }
                    /// <summary>
                    /// Only id 218 in this class has a subkey that differs from its folder; every
                    /// other entry returns one string for both.
                    /// </summary>
                    public static string subkey { get { return "Ellemex ControlCenter"; } }
                    public static string folder { get { return "Ellemex ControlCenter"; } }
                }

                public static class APPLICATION_id99 {
                    public static string id { get { return "99"; } }
                    public static string name { get { return "EllemexBlurayPlayer"; } }
                    public static string subkey { get { return "Ellemex Blu-ray Player"; } }
                    public static string folder { get { return "Ellemex Blu-ray Player"; } }
                }

                public static class APPLICATION_id128 {
                    public static string id { get { return "128"; } }
                    public static string name { get { return "EllemexCoverDesigner"; } }
                    public static string subkey { get { return "Ellemex CoverDesigner"; } }
                    public static string folder { get { return "Ellemex CoverDesigner"; } }
                }

                public static class APPLICATION_id155 {
                    public static string id { get { return "155"; } }
                    public static string name { get { return "EllemexDisc2Device"; } }
                    public static string subkey { get { return "Ellemex Disc2Device"; } }
                    public static string folder { get { return "Ellemex Disc2Device"; } }
                }

                public static class APPLICATION_id157 {
                    public static string id { get { return "157"; } }
                    public static string name { get { return "EllemexInfo"; } }
                    public static string subkey { get { return "Ellemex Info"; } }
                    public static string folder { get { return "Ellemex Info"; } }
                }

                public static class APPLICATION_id215 {
                    /// <summary>
                    /// The same name was id 198 in 2018 and is id 230 in 2020, so the id, not the
                    /// name, tells generations apart.
                    /// </summary>
                    public static string id { get { return "215"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    public static string subkey { get { return @"Ellemex 2019\Ellemex Burning ROM"; } }
                    public static string folder { get { return @"Ellemex 2019\Ellemex Burning ROM"; } }
                }

                public static class APPLICATION_id216 {
                    public static string id { get { return "216"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return @"Ellemex 2019\Ellemex Express"; } }
                    public static string folder { get { return @"Ellemex 2019\Ellemex Express"; } }
                }

                public static class APPLICATION_id219 {
                    public static string id { get { return "219"; } }
                    /// <summary>
                    /// As in 2018, the name shares no word with the last segment of the subkey. The
                    /// path must be read from subkey, not built from name.
                    /// </summary>
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return @"Ellemex 2019\Ellemex Vision"; } }
                    public static string folder { get { return @"Ellemex 2019\Ellemex Vision"; } }
                }

                /// <summary>
                /// The folder has an extra "Ellemex Toolkit" level that the subkey lacks. Keep them
                /// distinct.
                /// </summary>
                public static class APPLICATION_id218 {
                    public static string id { get { return "218"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return @"Ellemex 2019\Ellemex BurnRights"; } }
                    public static string folder { get { return @"Ellemex 2019\Ellemex Toolkit\Ellemex BurnRights"; } }
                }

                public static class APPLICATION_id213 {
                    public static string id { get { return "213"; } }
                    public static string name { get { return "EllemexLauncher"; } }
                    /// <summary>
                    /// The launcher was id 202 in 2018. Here it is 213, and the generation-specific
                    /// ids in this class span 212 to 224 without being declared in order.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2019\Ellemex Launcher"; } }
                    public static string folder { get { return @"Ellemex 2019\Ellemex Launcher"; } }
                }

                public static class APPLICATION_id221 {
                    public static string id { get { return "221"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    /// <summary>
                    /// Unlike id 218, the Toolkit level is in both subkey and folder, so either
                    /// property yields the same path.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2019\Ellemex Toolkit\Ellemex RescueAgent"; } }
                    public static string folder { get { return @"Ellemex 2019\Ellemex Toolkit\Ellemex RescueAgent"; } }
                }

                public static class APPLICATION_id220 {
                    public static string id { get { return "220"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return @"Ellemex 2019\Ellemex Recode"; } }
                    public static string folder { get { return @"Ellemex 2019\Ellemex Recode"; } }
                }

                /// <summary>
                /// This entry is identical across generations and sits outside the Ellemex
                /// generation tree.
                /// </summary>
                public static class APPLICATION_id176 {
                    public static string id { get { return "176"; } }
                    public static string name { get { return "StashimiStubInstaller"; } }
                    public static string subkey { get { return @"Affiliate\stashimi"; } }
                    public static string folder { get { return @"Affiliate\stashimi"; } }
                }

                public static class APPLICATION_id223 {
                    public static string id { get { return "223"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return @"Ellemex 2019\Ellemex MediaHome"; } }
                    public static string folder { get { return @"Ellemex 2019\Ellemex MediaHome"; } }
                }

                public static class APPLICATION_id212 {
                    public static string id { get { return "212"; } }
                    /// <summary>
                    /// The name matches 2018's id 209 and 2020's id 240. Names repeat across
                    /// generations under different ids.
                    /// </summary>
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return @"Ellemex 2019\Ellemex BackItUp"; } }
                    public static string folder { get { return @"Ellemex 2019\Ellemex BackItUp"; } }
                }

                public static class APPLICATION_id224 {
                    public static string id { get { return "224"; } }
                    public static string name { get { return "EllemexDuplicateManager"; } }
                    public static string subkey { get { return @"Ellemex 2019\Ellemex DuplicateManager"; } }
                    public static string folder { get { return @"Ellemex 2019\Ellemex DuplicateManager"; } }
                }

                public static class APPLICATION_id225 {
                    public static string id { get { return "225"; } }
                    /// <summary>
                    /// Name, subkey and folder are one identical segment with no generation in it.
                    /// Joined with REGISTRY_APPLICATIONS, the key is the root plus this single
                    /// segment, and 2020 keeps the same id and strings.
                    /// </summary>
                    public static string name { get { return "DriveSpan"; } }
                    public static string subkey { get { return "DriveSpan"; } }
                    public static string folder { get { return "DriveSpan"; } }
                }

                public static class APPLICATION_id226 {
                    public static string id { get { return "226"; } }
                    /// <summary>
                    /// The name equals the subkey text exactly, spaces included, while entries such
                    /// as 63 drop the spaces in their names.
                    /// </summary>
                    public static string name { get { return "Ellemex KnowHow PLUS"; } }
                    public static string subkey { get { return "Ellemex KnowHow PLUS"; } }
                    public static string folder { get { return "Ellemex KnowHow PLUS"; } }
                }
            }
        }
    }
}
