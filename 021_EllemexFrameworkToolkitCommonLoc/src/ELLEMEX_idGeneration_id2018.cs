/*
 * Describes the 2018 generation's folders, registry keys and the applications of its one product
 * line as fixed strings exposed through nested static classes. Registry values are paths relative
 * to a hive, and in each class HKLM and HKCU return the same text. Each application entry carries
 * an id, a name, a registry subkey and a folder. An application's full key comes from joining
 * REGISTRY_APPLICATIONS with the entry's subkey. GENERATION_id2018 and its line are not partial,
 * so the entries below are the whole 2018 tree.
 */
namespace Ellemex.Framework.Toolkit.CommonLocationsData {
    internal static partial class ELLEMEX {
        public static class GENERATION_id2018 {
            public static string id { get { return "2018"; } }
            public static string name { get { return "Ellemex 2018"; } }

            public static class PRODUCT_LINE_Ellemex2018Suite {
                /// <summary>
                /// The line id 1033 follows the 2017 line's 1032 and precedes the 2019 line's 1034.
                /// </summary>
                public static string id { get { return "1033"; } }
                public static string name { get { return "Ellemex2018Suite"; } }

                public static class FOLDERS {
                    public static string ALLUSERS { get { return @"Ellemex"; } }
                    public static string CURRENTUSER { get { return @"Ellemex"; } }
                    public static string SHARED_FOR_ALL { get { return @"Ellemex\Shared"; } }
                    /// <summary>
                    /// Only this folder carries the generation segment; the other three folder
                    /// values match the 2017 ones exactly.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return @"Ellemex\Ellemex 2018\Shared"; } }
                }

                public static class REGISTRY_SHARED_FOR_ALL {
                    /// <summary>
                    /// This key is "Software\" followed by FOLDERS.SHARED_FOR_ALL, so the registry
                    /// tree and the folder tree share their layout.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Shared"; } }
                }

                public static class REGISTRY_SHARED_FOR_LINES {
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2018\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2018\Shared"; } }
                }

                public static class REGISTRY_SHARED_FOR_APPLICATIONS {
                    /// <summary>
                    /// Inserts the line name "Ellemex2018Suite" between the generation and
                    /// "Shared", one level deeper than REGISTRY_SHARED_FOR_LINES.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2018\Ellemex2018Suite\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2018\Ellemex2018Suite\Shared"; } }
                }

                public static class REGISTRY_INSTALLATION {
                    /// <summary>
                    /// Installation sits directly under the generation key, beside "Shared", and
                    /// not under the line name.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2018\Installation"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2018\Installation"; } }
                }

                public static class REGISTRY_APPLICATIONS {
                    /// <summary>
                    /// The root has no generation segment; the generation comes from each entry's
                    /// subkey. Neither side has a backslash at the seam, so one must be inserted.
                    /// For id 198 this gives "Software\Ellemex\Ellemex 2018\Ellemex Burning ROM".
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex"; } }
                    public static string HKCU { get { return @"Software\Ellemex"; } }
                }

                public static class APPLICATION_id63 {
                    /// <summary>
                    /// Ids are strings, so ordinal text comparison places "99" after "128"; parse
                    /// them before sorting by number. The root-level entries 63, 99, 128, 155 and
                    /// 157 keep these ids and strings in 2019 and 2020.
                    /// </summary>
                    public static string id { get { return "63"; } }
                    public static string name { get { return "EllemexControlCenter"; } }
                    /// <summary>
                    /// Every entry in this class except id 201 returns the same string for subkey
                    /// and folder, so reading either gives the same path. Entry 201 is the one
                    /// place where code must choose the right property.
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

                public static class APPLICATION_id198 {
                    public static string id { get { return "198"; } }
                    /// <summary>
                    /// The name "EllemexBurningROM" is used in 2018, 2019 and 2020, while the id
                    /// changes to 215 and then 230. A name alone therefore does not identify the
                    /// generation.
                    /// </summary>
                    public static string name { get { return "EllemexBurningROM"; } }
                    public static string subkey { get { return @"Ellemex 2018\Ellemex Burning ROM"; } }
                    public static string folder { get { return @"Ellemex 2018\Ellemex Burning ROM"; } }
                }

                public static class APPLICATION_id199 {
                    public static string id { get { return "199"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return @"Ellemex 2018\Ellemex Express"; } }
                    public static string folder { get { return @"Ellemex 2018\Ellemex Express"; } }
                }

                public static class APPLICATION_id203 {
                    public static string id { get { return "203"; } }
                    /// <summary>
                    /// The name shares no word with the last segment of the subkey, so the path has
                    /// to be read from subkey rather than derived from name.
                    /// </summary>
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return @"Ellemex 2018\Ellemex Vision"; } }
                    public static string folder { get { return @"Ellemex 2018\Ellemex Vision"; } }
                }

                /// <summary>
                /// The folder adds an "Ellemex Toolkit" level that the subkey does not have.
                /// </summary>
                public static class APPLICATION_id201 {
                    public static string id { get { return "201"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return @"Ellemex 2018\Ellemex BurnRights"; } }
                    public static string folder { get { return @"Ellemex 2018\Ellemex Toolkit\Ellemex BurnRights"; } }
                }

                public static class APPLICATION_id202 {
                    public static string id { get { return "202"; } }
                    public static string name { get { return "EllemexLauncher"; } }
                    public static string subkey { get { return @"Ellemex 2018\Ellemex Launcher"; } }
                    public static string folder { get { return @"Ellemex 2018\Ellemex Launcher"; } }
                }

                public static class APPLICATION_id205 {
                    public static string id { get { return "205"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    /// <summary>
                    /// Unlike id 201, the Toolkit level appears in both subkey and folder, so the
                    /// two properties return the same path.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2018\Ellemex Toolkit\Ellemex RescueAgent"; } }
                    public static string folder { get { return @"Ellemex 2018\Ellemex Toolkit\Ellemex RescueAgent"; } }
                }

                public static class APPLICATION_id204 {
                    public static string id { get { return "204"; } }
                    /// <summary>
                    /// Declaration order does not follow id order: 205 precedes 204, and 176 comes
                    /// after both.
                    /// </summary>
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return @"Ellemex 2018\Ellemex Recode"; } }
                    public static string folder { get { return @"Ellemex 2018\Ellemex Recode"; } }
                }

                public static class APPLICATION_id176 {
                    public static string id { get { return "176"; } }
                    public static string name { get { return "StashimiStubInstaller"; } }
                    /// <summary>
                    /// Joined with REGISTRY_APPLICATIONS, this gives a key under
                    /// "Software\Ellemex\Affiliate". A walk limited to the "Ellemex 2018" key does
                    /// not reach it.
                    /// </summary>
                    public static string subkey { get { return @"Affiliate\stashimi"; } }
                    public static string folder { get { return @"Affiliate\stashimi"; } }
                }

                public static class APPLICATION_id208 {
                    public static string id { get { return "208"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return @"Ellemex 2018\Ellemex MediaHome"; } }
                    public static string folder { get { return @"Ellemex 2018\Ellemex MediaHome"; } }
                }

                public static class APPLICATION_id209 {
                    public static string id { get { return "209"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return @"Ellemex 2018\Ellemex BackItUp"; } }
                    public static string folder { get { return @"Ellemex 2018\Ellemex BackItUp"; } }
                }

                public static class APPLICATION_id210 {
                    public static string id { get { return "210"; } }
                    public static string name { get { return "EllemexDuplicateManager"; } }
                    public static string subkey { get { return @"Ellemex 2018\Ellemex DuplicateManager"; } }
                    public static string folder { get { return @"Ellemex 2018\Ellemex DuplicateManager"; } }
                }
            }
        }
    }
}
