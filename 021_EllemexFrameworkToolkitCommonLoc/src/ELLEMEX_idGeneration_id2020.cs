/*
 * Adds the 2020 product line's registry paths and application entries to GENERATION_id2020 as
 * fixed data; every property returns a literal and nothing is computed. Registry classes give
 * paths relative to a hive, identical for HKLM and HKCU. Each application entry gives an id, a
 * name, a registry subkey and a folder. An application's key comes from joining
 * REGISTRY_APPLICATIONS with its subkey, and its directory comes from its folder; only entry 233
 * makes these two differ. Compared with 2019, root-level entries keep their ids, and every entry
 * that sat under the 2019 generation except 213 has a new id. The new entries include VL variants
 * and names written with spaces.
 */
namespace Ellemex.Framework.Toolkit.CommonLocationsData {
    internal static partial class ELLEMEX {
        public static partial class GENERATION_id2020 {
            public static partial class PRODUCT_LINE_Ellemex2020Suite {
                /// <summary>
                /// Per-application shared settings key for the 2020 suite. The generation folder in
                /// the path is "Ellemex 2020" and the line key is "Ellemex2020Suite", with no
                /// space, matching the line name pattern used in the other generations.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_APPLICATIONS {
                    /// <summary>
                    /// This path goes one level deeper than the installation key below, passing
                    /// through the line name before ending in "Shared".
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2020\Ellemex2020Suite\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2020\Ellemex2020Suite\Shared"; } }
                }

                public static class REGISTRY_INSTALLATION {
                    /// <summary>
                    /// Installation sits beside the line key under "Ellemex 2020", not under
                    /// "Ellemex2020Suite".
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2020\Installation"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2020\Installation"; } }
                }

                /// <summary>
                /// This is the root that application subkeys are appended to. For example,
                /// "Software\Ellemex" plus "Ellemex 2020\Ellemex Vision" gives
                /// "Software\Ellemex\Ellemex 2020\Ellemex Vision".
                /// </summary>
                public static class REGISTRY_APPLICATIONS {
                    /// <summary>
                    /// The root carries no generation segment and matches 2018 and 2019, so an
                    /// entry's generation comes only from its subkey. Neither the root nor a subkey
                    /// has a backslash at the seam, so one must be inserted when joining.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex"; } }
                    public static string HKCU { get { return @"Software\Ellemex"; } }
                }

                public static class APPLICATION_id63 {
                    /// <summary>
                    /// Root-level entries 63, 99, 128, 155 and 157 keep the same ids and strings as
                    /// in 2018 and 2019.
                    /// </summary>
                    public static string id { get { return "63"; } }
                    /// <summary>
                    /// For these entries the name is the subkey's words without spaces, for example
                    /// "EllemexControlCenter" against "Ellemex ControlCenter". Name and subkey can
                    /// therefore not be compared directly.
                    /// </summary>
                    public static string name { get { return "EllemexControlCenter"; } }
                    public static string subkey { get { return "Ellemex ControlCenter"; } }
                    public static string folder { get { return "Ellemex ControlCenter"; } }
                }

                /// <summary>
                /// Applications whose subkey has no generation segment resolve to the same key in
                /// every generation. This one gives "Software\Ellemex\Ellemex Blu-ray Player" in
                /// 2018, 2019 and 2020 alike.
                /// </summary>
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

                public static class APPLICATION_id387 {
                    public static string id { get { return "387"; } }
                    public static string name { get { return "EllemexCoverDesignerVL"; } }
                    /// <summary>
                    /// Entries 387 and 388 are root-level like 128 and 155, with " VL" appended to
                    /// the same subkey text. They resolve to separate keys, such as
                    /// "Software\Ellemex\Ellemex CoverDesigner VL".
                    /// </summary>
                    public static string subkey { get { return "Ellemex CoverDesigner VL"; } }
                    public static string folder { get { return "Ellemex CoverDesigner VL"; } }
                }

                public static class APPLICATION_id388 {
                    public static string id { get { return "388"; } }
                    public static string name { get { return "EllemexDisc2DeviceVL"; } }
                    public static string subkey { get { return "Ellemex Disc2Device VL"; } }
                    public static string folder { get { return "Ellemex Disc2Device VL"; } }
                }

                public static class APPLICATION_id157 {
                    public static string id { get { return "157"; } }
                    public static string name { get { return "EllemexInfo"; } }
                    public static string subkey { get { return "Ellemex Info"; } }
                    public static string folder { get { return "Ellemex Info"; } }
                }

                public static class APPLICATION_id230 {
                    public static string id { get { return "230"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    /// <summary>
                    /// This name was id 198 in 2018 and 215 in 2019, so the id, not the name, tells
                    /// generations apart.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2020\Ellemex Burning ROM"; } }
                    public static string folder { get { return @"Ellemex 2020\Ellemex Burning ROM"; } }
                }

                public static class APPLICATION_id231 {
                    public static string id { get { return "231"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return @"Ellemex 2020\Ellemex Express"; } }
                    public static string folder { get { return @"Ellemex 2020\Ellemex Express"; } }
                }

                public static class APPLICATION_id234 {
                    public static string id { get { return "234"; } }
                    public static string name { get { return "SelleVan"; } }
                    /// <summary>
                    /// Id 392 ends in the same "Ellemex Vision" segment but under "Ellemex 2020
                    /// VL", so the two entries resolve to different keys and folders.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2020\Ellemex Vision"; } }
                    public static string folder { get { return @"Ellemex 2020\Ellemex Vision"; } }
                }

                /// <summary>
                /// This subkey lives under "Ellemex 2020 VL", a sibling of "Ellemex 2020". A prefix
                /// search for "Ellemex 2020\" will not find it.
                /// </summary>
                public static class APPLICATION_id392 {
                    public static string id { get { return "392"; } }
                    public static string name { get { return "SelleVanVL"; } }
                    /// <summary>
                    /// Joined with REGISTRY_APPLICATIONS and a backslash, this gives
                    /// "Software\Ellemex\Ellemex 2020 VL\Ellemex Vision".
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2020 VL\Ellemex Vision"; } }
                    public static string folder { get { return @"Ellemex 2020 VL\Ellemex Vision"; } }
                }

                /// <summary>
                /// Here subkey and folder differ: the folder adds an "Ellemex Toolkit" level that
                /// the registry path lacks. Build file paths from folder and registry paths from
                /// subkey, never one from the other.
                /// </summary>
                public static class APPLICATION_id233 {
                    public static string id { get { return "233"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    /// <summary>
                    /// Of all entries in this class, only 233 returns different strings for subkey
                    /// and folder.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2020\Ellemex BurnRights"; } }
                    public static string folder { get { return @"Ellemex 2020\Ellemex Toolkit\Ellemex BurnRights"; } }
                }

                /// <summary>
                /// In 2020 the launcher subkey is at root level. In 2019 the same id 213 maps to
                /// "Ellemex 2019\Ellemex Launcher", so the same id points to different keys per
                /// generation.
                /// </summary>
                public static class APPLICATION_id213 {
                    public static string id { get { return "213"; } }
                    public static string name { get { return "EllemexLauncher"; } }
                    /// <summary>
                    /// Joined with the root, this gives "Software\Ellemex\Ellemex Launcher", the
                    /// same form as root-level entries such as 63.
                    /// </summary>
                    public static string subkey { get { return "Ellemex Launcher"; } }
                    public static string folder { get { return "Ellemex Launcher"; } }
                }

                public static class APPLICATION_id236 {
                    public static string id { get { return "236"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    /// <summary>
                    /// The Toolkit level is in both subkey and folder, so, unlike 233, this entry
                    /// returns one path for both properties.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2020\Ellemex Toolkit\Ellemex RescueAgent"; } }
                    public static string folder { get { return @"Ellemex 2020\Ellemex Toolkit\Ellemex RescueAgent"; } }
                }

                public static class APPLICATION_id235 {
                    public static string id { get { return "235"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return @"Ellemex 2020\Ellemex Recode"; } }
                    public static string folder { get { return @"Ellemex 2020\Ellemex Recode"; } }
                }

                /// <summary>
                /// This id, name and path are identical in 2018, 2019 and 2020. The path sits
                /// outside any Ellemex generation folder, under "Affiliate".
                /// </summary>
                public static class APPLICATION_id176 {
                    public static string id { get { return "176"; } }
                    public static string name { get { return "StashimiStubInstaller"; } }
                    public static string subkey { get { return @"Affiliate\stashimi"; } }
                    public static string folder { get { return @"Affiliate\stashimi"; } }
                }

                public static class APPLICATION_id238 {
                    public static string id { get { return "238"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return @"Ellemex 2020\Ellemex MediaHome"; } }
                    public static string folder { get { return @"Ellemex 2020\Ellemex MediaHome"; } }
                }

                public static class APPLICATION_id240 {
                    public static string id { get { return "240"; } }
                    /// <summary>
                    /// This entry's id 240 is above id 239 just below it. In 2018 the same two
                    /// names had 209 and 210 in the opposite order, so id order between
                    /// applications does not carry across generations.
                    /// </summary>
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return @"Ellemex 2020\Ellemex BackItUp"; } }
                    public static string folder { get { return @"Ellemex 2020\Ellemex BackItUp"; } }
                }

                public static class APPLICATION_id239 {
                    public static string id { get { return "239"; } }
                    public static string name { get { return "EllemexDuplicateManager"; } }
                    public static string subkey { get { return @"Ellemex 2020\Ellemex DuplicateManager"; } }
                    public static string folder { get { return @"Ellemex 2020\Ellemex DuplicateManager"; } }
                }

                public static class APPLICATION_id225 {
                    /// <summary>
                    /// Ids 225 and 226 and all their strings are unchanged from 2019; both entries
                    /// are root-level.
                    /// </summary>
                    public static string id { get { return "225"; } }
                    public static string name { get { return "DriveSpan"; } }
                    public static string subkey { get { return "DriveSpan"; } }
                    public static string folder { get { return "DriveSpan"; } }
                }

                public static class APPLICATION_id226 {
                    public static string id { get { return "226"; } }
                    public static string name { get { return "Ellemex KnowHow PLUS"; } }
                    public static string subkey { get { return "Ellemex KnowHow PLUS"; } }
                    public static string folder { get { return "Ellemex KnowHow PLUS"; } }
                }

                /// <summary>
                /// From this entry on, names carry spaces like display text, such as "Ellemex DVD
                /// Player", unlike the earlier camel-case names. Do not assume a single naming form
                /// when matching.
                /// </summary>
                public static class APPLICATION_id257 {
                    public static string id { get { return "257"; } }
                    public static string name { get { return "Ellemex DVD Player"; } }
                    /// <summary>
                    /// For 257 and 326, the name equals the last subkey segment, so the subkey is
                    /// "Ellemex 2020\" plus the name. Camel-case entries such as 230 do not follow
                    /// this.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2020\Ellemex DVD Player"; } }
                    public static string folder { get { return @"Ellemex 2020\Ellemex DVD Player"; } }
                }

                public static class APPLICATION_id326 {
                    public static string id { get { return "326"; } }
                    public static string name { get { return "Ellemex Motion Tracker"; } }
                    public static string subkey { get { return @"Ellemex 2020\Ellemex Motion Tracker"; } }
                    public static string folder { get { return @"Ellemex 2020\Ellemex Motion Tracker"; } }
                }

                public static class APPLICATION_id288 {
                    public static string id { get { return "288"; } }
                    public static string name { get { return "Ellemex AI Image Upscaler"; } }
                    /// <summary>
                    /// Entries 288, 330 and 328 are root-level: subkey and folder equal the name
                    /// with no generation segment. Each resolves to the root plus one segment, here
                    /// "Software\Ellemex\Ellemex AI Image Upscaler".
                    /// </summary>
                    public static string subkey { get { return "Ellemex AI Image Upscaler"; } }
                    public static string folder { get { return "Ellemex AI Image Upscaler"; } }
                }

                public static class APPLICATION_id330 {
                    public static string id { get { return "330"; } }
                    public static string name { get { return "Ellemex Screen Recorder"; } }
                    public static string subkey { get { return "Ellemex Screen Recorder"; } }
                    public static string folder { get { return "Ellemex Screen Recorder"; } }
                }

                public static class APPLICATION_id328 {
                    public static string id { get { return "328"; } }
                    public static string name { get { return "Ellemex AI Video Upscaler"; } }
                    /// <summary>
                    /// Declared after 330 even though its id is lower; as elsewhere in this class,
                    /// declaration order follows no id sequence.
                    /// </summary>
                    public static string subkey { get { return "Ellemex AI Video Upscaler"; } }
                    public static string folder { get { return "Ellemex AI Video Upscaler"; } }
                }
            }
        }
    }
}
