/*
 * Lists install locations for several Ellemex editions as a tree of static classes. Each product
 * line carries a string id and name, relative folder and registry fragments, and one nested class
 * per application giving its id, name, registry subkey and disk folder. Nothing is cached or
 * stored: each property returns a literal or a fresh Path.Combine result on every read, with the
 * platform separator inserted between arguments. None of the fragments begins with a drive, hive
 * or separator, so each needs a root placed in front of it. A value is reached by its full type
 * path, for example
 * ELLEMEX.GENERATION_id11.PRODUCT_LINE_Ellemex2023Suite.APPLICATION_id275.folder.
 */
using System.IO;

namespace Ellemex.Framework.Toolkit.CommonLocationsData
{
    internal static partial class ELLEMEX
    {
        public static partial class GENERATION_id11
        {
            #region Ellemex2024Suite
            public static partial class PRODUCT_LINE_Ellemex2024Suite
            {
                /// <summary>
                /// Every APPLICATION class has four read-only string properties and no other state:
                /// id as text, name, a relative registry subkey and a relative folder. In this
                /// entry, subkey and folder hold the same characters. One is written with an
                /// escaped backslash and the other as a verbatim string.
                /// </summary>
                public static class APPLICATION_id304
                {
                    /// <summary>
                    /// The id is a string, so any comparison against it is textual. "304" matches,
                    /// but the int 304 or the text "0304" does not match without a conversion
                    /// first.
                    /// </summary>
                    public static string id { get { return "304"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    /// <summary>
                    /// The doubled backslash in a regular string is a single character, so this is
                    /// Ellemex 2024\Ellemex BackItUp, two key levels below whatever root it is
                    /// appended to.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2024\\Ellemex BackItUp"; } }
                    public static string folder { get { return @"Ellemex 2024\Ellemex BackItUp"; } }
                }
                /// <summary>
                /// Declared after id304 though its id is lower. The order of nested class
                /// declarations has no effect, since each class is reached by its own name.
                /// </summary>
                public static class APPLICATION_id303
                {
                    public static string id { get { return "303"; } }
                    public static string name { get { return "EllemexDuplicateManager"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex DuplicateManager"; } }
                    public static string folder { get { return @"Ellemex 2024\Ellemex DuplicateManager"; } }
                }
                public static class APPLICATION_id305
                {
                    public static string id { get { return "305"; } }
                    /// <summary>
                    /// This name follows the pattern most entries use, the subkey leaf with its
                    /// spaces removed: Ellemex AI Photo Tagger becomes EllemexAIPhotoTagger.
                    /// </summary>
                    public static string name { get { return "EllemexAIPhotoTagger"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex AI Photo Tagger"; } }
                    /// <summary>
                    /// The folder differs from the subkey in this entry. The disk folder is
                    /// "BraveRex", but the registry key is "Ellemex AI Photo Tagger". A lookup that
                    /// builds one from the other will miss this application.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2024\BraveRex"; } }
                }
                public static class APPLICATION_id306
                {
                    public static string id { get { return "306"; } }
                    /// <summary>
                    /// The name NorveBex shares no text with the subkey and folder leaf, Ellemex
                    /// USBxCOPY. Neither location can be built from the name, so both must be read
                    /// from their own properties.
                    /// </summary>
                    public static string name { get { return "NorveBex"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex USBxCOPY"; } }
                    public static string folder { get { return @"Ellemex 2024\Ellemex USBxCOPY"; } }
                }
                public static class APPLICATION_id307
                {
                    public static string id { get { return "307"; } }
                    /// <summary>
                    /// Here the name keeps its spaces and equals the subkey leaf, Ellemex AI Image
                    /// Upscaler, while most entries join the words. Code that expects the joined
                    /// form, such as EllemexAIImageUpscaler, will not match this name.
                    /// </summary>
                    public static string name { get { return "Ellemex AI Image Upscaler"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex AI Image Upscaler"; } }
                    public static string folder { get { return @"Ellemex 2024\Ellemex AI Image Upscaler"; } }
                }
                public static class APPLICATION_id308
                {
                    public static string id { get { return "308"; } }
                    /// <summary>
                    /// As in id307, the name keeps its spaces, Ellemex PhotoSnap, rather than
                    /// joining the words.
                    /// </summary>
                    public static string name { get { return "Ellemex PhotoSnap"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex PhotoSnap"; } }
                    public static string folder { get { return @"Ellemex 2024\Ellemex PhotoSnap"; } }
                }
                /// <summary>
                /// DriveSpan's name, subkey and folder are one word with no edition segment. The
                /// same-named classes in the 2023 and 2022 lines hold identical values, so a change
                /// to one copy has to be repeated in each.
                /// </summary>
                public static class APPLICATION_id225
                {
                    public static string id { get { return "225"; } }
                    public static string name { get { return "DriveSpan"; } }
                    public static string subkey { get { return "DriveSpan"; } }
                    public static string folder { get { return @"DriveSpan"; } }
                }
                /// <summary>
                /// All three strings hold Ellemex KnowHow PLUS with its spaces, so the name matches
                /// the subkey and folder exactly. Like DriveSpan, the entry recurs unchanged in the
                /// 2023 and 2022 lines.
                /// </summary>
                public static class APPLICATION_id226
                {
                    public static string id { get { return "226"; } }
                    public static string name { get { return "Ellemex KnowHow PLUS"; } }
                    public static string subkey { get { return "Ellemex KnowHow PLUS"; } }
                    public static string folder { get { return @"Ellemex KnowHow PLUS"; } }
                }
                /// <summary>
                /// With this entry, the 2024 classes cover ids 303 to 309, each with the year
                /// segment, plus 225 and 226 without it.
                /// </summary>
                public static class APPLICATION_id309
                {
                    public static string id { get { return "309"; } }
                    public static string name { get { return "Ellemex DVD Player"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex DVD Player"; } }
                    public static string folder { get { return @"Ellemex 2024\Ellemex DVD Player"; } }
                }
            }
            #endregion
            #region Ellemex2023Suite
            /// <summary>
            /// Unlike the 2024 and 2021 lines, this class is not partial, so all its members are
            /// declared here. After the line id and name come FOLDERS with disk fragments, then
            /// five registry groups whose HKLM and HKCU values are identical, then one class per
            /// application.
            /// </summary>
            public static class PRODUCT_LINE_Ellemex2023Suite
            {
                /// <summary>
                /// Line ids step by one across editions: 1036 for 2021, 1037 for 2022 and 1038
                /// here. Like the application ids, they are strings.
                /// </summary>
                public static string id { get { return "1038"; } }
                public static string name { get { return "Ellemex2023Suite"; } }
                /// <summary>
                /// Each value is a relative path, recomputed on every read. ALLUSERS and
                /// CURRENTUSER return the same text, so any difference between the two scopes has
                /// to come from the base directory placed in front of them.
                /// </summary>
                public static class FOLDERS
                {
                    /// <summary>
                    /// Path.Combine with a single argument returns it unchanged, so this is just
                    /// "Ellemex".
                    /// </summary>
                    public static string ALLUSERS { get { return Path.Combine(@"Ellemex"); } }
                    public static string CURRENTUSER { get { return Path.Combine(@"Ellemex"); } }
                    /// <summary>
                    /// On Windows, Path.Combine joins with a backslash, giving "Ellemex\Shared". This
                    /// folder is common to every edition, not only this one.
                    /// </summary>
                    public static string SHARED_FOR_ALL { get { return Path.Combine(@"Ellemex", @"Shared"); } }
                    /// <summary>
                    /// For example, this yields "Ellemex\Ellemex 2023\Shared". It is the only folder here
                    /// that carries the edition year.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return Path.Combine(@"Ellemex", @"Ellemex 2023", @"Shared"); } }
                }
                //REGISTRY FOR SHARED DATA
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    /// <summary>
                    /// Path.Combine adds one separator between its two arguments and keeps the
                    /// backslash already inside the first, so on Windows this is
                    /// Software\Ellemex\Shared. It has no year, so every line returns the same key.
                    /// </summary>
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex", @"Shared"); } }
                    /// <summary>
                    /// Identical text to HKLM; the two properties differ by name only.
                    /// </summary>
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex", @"Shared"); } }
                }
                /// <summary>
                /// This group sits between the vendor-wide Shared key and the per-suite one. It
                /// inserts the edition segment, Ellemex 2023, and nothing else.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    /// <summary>
                    /// For example, this yields "Software\Ellemex\Ellemex 2023\Shared", the key shared by
                    /// all applications of this edition.
                    /// </summary>
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex", @"Ellemex 2023", @"Shared"); } }
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex", @"Ellemex 2023", @"Shared"); } }
                }
                /// <summary>
                /// Both this key and the line-level Shared key descend from
                /// Software\Ellemex\Ellemex 2023. The line key is that key's direct Shared child,
                /// while this one is one level further down, through Ellemex2023Suite.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    /// <summary>
                    /// For example, this yields "Software\Ellemex\Ellemex 2023\Ellemex2023Suite\Shared". The
                    /// fourth segment repeats this line's name property, so both must change
                    /// together.
                    /// </summary>
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex", @"Ellemex 2023", @"Ellemex2023Suite", @"Shared"); } }
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex", @"Ellemex 2023", @"Ellemex2023Suite", @"Shared"); } }
                }
                //REGISTRY FOR APPLICATION SPECIFIC DATA
                public static class REGISTRY_INSTALLATION
                {
                    /// <summary>
                    /// For example, this yields "Software\Ellemex\Ellemex 2023\Installation". The edition
                    /// segment is written as a regular string here, but it holds the same text as
                    /// the verbatim form used elsewhere.
                    /// </summary>
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex", "Ellemex 2023", @"Installation"); } }
                    /// <summary>
                    /// On Windows this yields Software\Ellemex\Ellemex 2023\Installation, a sibling
                    /// of the edition's Shared key. HKLM above holds the same text.
                    /// </summary>
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex", "Ellemex 2023", @"Installation"); } }
                }
                /// <summary>
                /// Of the five registry groups, this is the only one whose value is the root with
                /// nothing added. The application classes' subkeys supply the rest of each path.
                /// </summary>
                public static class REGISTRY_APPLICATIONS
                {
                    /// <summary>
                    /// This is the vendor root, "Software\Ellemex", with no year. Each application
                    /// subkey carries its own year segment where it has one. For example, root plus
                    /// "Ellemex 2023\Ellemex Burning ROM" gives "Software\Ellemex\Ellemex 2023\Ellemex Burning
                    /// ROM". Entries without a year resolve to the same key for every edition.
                    /// </summary>
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex"); } }
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex"); } }
                }
                /// <summary>
                /// ControlCenter and the four entries after it (Blu-ray Player, CoverDesigner,
                /// Disc2Device and Info) have no year segment. Their ids 63, 99, 128, 155 and 157
                /// recur with the same values in the 2022 and 2021 lines.
                /// </summary>
                public static class APPLICATION_id63
                {
                    public static string id { get { return "63"; } }
                    public static string name { get { return "EllemexControlCenter"; } }
                    public static string subkey { get { return "Ellemex ControlCenter"; } }
                    public static string folder { get { return @"Ellemex ControlCenter"; } }
                }
                public static class APPLICATION_id99
                {
                    public static string id { get { return "99"; } }
                    public static string name { get { return "EllemexBlurayPlayer"; } }
                    /// <summary>
                    /// The subkey and folder keep the hyphen in Blu-ray, while the name drops it
                    /// along with the spaces, giving EllemexBlurayPlayer.
                    /// </summary>
                    public static string subkey { get { return "Ellemex Blu-ray Player"; } }
                    public static string folder { get { return @"Ellemex Blu-ray Player"; } }
                }
                public static class APPLICATION_id128
                {
                    public static string id { get { return "128"; } }
                    public static string name { get { return "EllemexCoverDesigner"; } }
                    public static string subkey { get { return "Ellemex CoverDesigner"; } }
                    public static string folder { get { return @"Ellemex CoverDesigner"; } }
                }
                public static class APPLICATION_id155
                {
                    public static string id { get { return "155"; } }
                    public static string name { get { return "EllemexDisc2Device"; } }
                    public static string subkey { get { return "Ellemex Disc2Device"; } }
                    public static string folder { get { return @"Ellemex Disc2Device"; } }
                }
                public static class APPLICATION_id157
                {
                    public static string id { get { return "157"; } }
                    public static string name { get { return "EllemexInfo"; } }
                    public static string subkey { get { return "Ellemex Info"; } }
                    public static string folder { get { return @"Ellemex Info"; } }
                }
                public static class APPLICATION_id275
                {
                    public static string id { get { return "275"; } }
                    /// <summary>
                    /// The name EllemexBurningROM is the same in all three lines; only the id and
                    /// the year segment change. The name alone therefore does not tell the editions
                    /// apart.
                    /// </summary>
                    public static string name { get { return "EllemexBurningROM"; } }
                    /// <summary>
                    /// From here on, edition-specific applications embed "Ellemex 2023" in both the
                    /// subkey and the folder. The id changes per edition: Burning ROM is 243, 261
                    /// and 275 for 2021, 2022 and 2023.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2023\\Ellemex Burning ROM"; } }
                    /// <summary>
                    /// For example, combining FOLDERS.ALLUSERS with this folder gives
                    /// Ellemex\Ellemex 2023\Ellemex Burning ROM on Windows, three directory levels.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2023\Ellemex Burning ROM"; } }
                }
                public static class APPLICATION_id276
                {
                    public static string id { get { return "276"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return "Ellemex 2023\\Ellemex Express"; } }
                    public static string folder { get { return @"Ellemex 2023\Ellemex Express"; } }
                }
                public static class APPLICATION_id279
                {
                    public static string id { get { return "279"; } }
                    /// <summary>
                    /// The leaf SelleVan has no Ellemex prefix, and the name is the leaf as it
                    /// stands, with nothing joined or removed.
                    /// </summary>
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return "Ellemex 2023\\SelleVan"; } }
                    public static string folder { get { return @"Ellemex 2023\SelleVan"; } }
                }
                /// <summary>
                /// Declared after id279 despite the lower id. Within this line, ids are not in
                /// declaration order.
                /// </summary>
                public static class APPLICATION_id278
                {
                    public static string id { get { return "278"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return "Ellemex 2023\\Ellemex BurnRights"; } }
                    /// <summary>
                    /// Here the folder and the subkey differ. On disk the application sits under
                    /// "Ellemex Toolkit", but its registry key does not. RescueAgent, by contrast, has
                    /// "Ellemex Toolkit" in both.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2023\Ellemex Toolkit\Ellemex BurnRights"; } }
                }
                public static class APPLICATION_id213
                {
                    public static string id { get { return "213"; } }
                    /// <summary>
                    /// Launcher has no year segment although it sits among edition-specific
                    /// entries. It therefore resolves to the same key and folder as the id213
                    /// classes of the other two lines.
                    /// </summary>
                    public static string name { get { return "EllemexLauncher"; } }
                    public static string subkey { get { return "Ellemex Launcher"; } }
                    public static string folder { get { return @"Ellemex Launcher"; } }
                }
                public static class APPLICATION_id282
                {
                    public static string id { get { return "282"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    /// <summary>
                    /// "Ellemex Toolkit" appears in both the subkey and the folder for this entry.
                    /// Compare BurnRights, where only the folder has it.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2023\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                    /// <summary>
                    /// Appended to Software\Ellemex, the subkey reaches Software\Ellemex\Ellemex
                    /// 2023\Ellemex Toolkit\Ellemex RescueAgent, five key levels. It is the deepest
                    /// application subkey in this line.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2023\Ellemex Toolkit\Ellemex RescueAgent"; } }
                }
                public static class APPLICATION_id280
                {
                    public static string id { get { return "280"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return "Ellemex 2023\\Ellemex Recode"; } }
                    public static string folder { get { return @"Ellemex 2023\Ellemex Recode"; } }
                }
                /// <summary>
                /// Id 176 is below every edition-specific id in the line, and it recurs with the
                /// same values in the 2022 and 2021 lines.
                /// </summary>
                public static class APPLICATION_id176
                {
                    public static string id { get { return "176"; } }
                    public static string name { get { return "StashimiStubInstaller"; } }
                    /// <summary>
                    /// This entry sits under "Affiliate", not under a Ellemex edition segment. It
                    /// shares one key and folder across all three lines.
                    /// </summary>
                    public static string subkey { get { return "Affiliate\\stashimi"; } }
                    /// <summary>
                    /// The leaf stashimi is lowercase, while the name has Stashimi. Windows
                    /// registry keys and file names compare case-insensitively, so the case matters
                    /// only where strings are compared by ordinal.
                    /// </summary>
                    public static string folder { get { return @"Affiliate\stashimi"; } }
                }
                public static class APPLICATION_id283
                {
                    public static string id { get { return "283"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return "Ellemex 2023\\Ellemex MediaHome"; } }
                    public static string folder { get { return @"Ellemex 2023\Ellemex MediaHome"; } }
                }
                /// <summary>
                /// Declared before id284, just as the 2024 line declares id304 before id303.
                /// </summary>
                public static class APPLICATION_id285
                {
                    public static string id { get { return "285"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return "Ellemex 2023\\Ellemex BackItUp"; } }
                    public static string folder { get { return @"Ellemex 2023\Ellemex BackItUp"; } }
                }
                public static class APPLICATION_id284
                {
                    public static string id { get { return "284"; } }
                    public static string name { get { return "EllemexDuplicateManager"; } }
                    public static string subkey { get { return "Ellemex 2023\\Ellemex DuplicateManager"; } }
                    public static string folder { get { return @"Ellemex 2023\Ellemex DuplicateManager"; } }
                }
                public static class APPLICATION_id286
                {
                    public static string id { get { return "286"; } }
                    public static string name { get { return "EllemexAIPhotoTagger"; } }
                    public static string subkey { get { return "Ellemex 2023\\Ellemex AI Photo Tagger"; } }
                    /// <summary>
                    /// The folder differs from the subkey, as in the 2024 tagger entry. The disk
                    /// folder is "BraveRex", but the registry key is "Ellemex AI Photo Tagger".
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2023\BraveRex"; } }
                }
                public static class APPLICATION_id287
                {
                    public static string id { get { return "287"; } }
                    /// <summary>
                    /// As in the 2024 id306 entry, the name NorveBex is unrelated to the Ellemex
                    /// USBxCOPY leaf used in both subkey and folder.
                    /// </summary>
                    public static string name { get { return "NorveBex"; } }
                    public static string subkey { get { return "Ellemex 2023\\Ellemex USBxCOPY"; } }
                    public static string folder { get { return @"Ellemex 2023\Ellemex USBxCOPY"; } }
                }
                /// <summary>
                /// The class name repeats one in the 2024 line. That is legal because each is
                /// nested in a different product line class, and the full type path tells them
                /// apart.
                /// </summary>
                public static class APPLICATION_id225
                {
                    public static string id { get { return "225"; } }
                    public static string name { get { return "DriveSpan"; } }
                    public static string subkey { get { return "DriveSpan"; } }
                    public static string folder { get { return @"DriveSpan"; } }
                }
                public static class APPLICATION_id226
                {
                    public static string id { get { return "226"; } }
                    public static string name { get { return "Ellemex KnowHow PLUS"; } }
                    public static string subkey { get { return "Ellemex KnowHow PLUS"; } }
                    public static string folder { get { return @"Ellemex KnowHow PLUS"; } }
                }
            }
            #endregion
            #region Ellemex2022Suite
            /// <summary>
            /// This line has the same layout as the 2023 line, with the year segment set to "Ellemex
            /// 2022" and line id 1037. Edition-specific application ids here fall between 261 and
            /// 271.
            /// </summary>
            public static class PRODUCT_LINE_Ellemex2022Suite
            {
                public static string id { get { return "1037"; } }
                public static string name { get { return "Ellemex2022Suite"; } }
                /// <summary>
                /// Only SHARED_FOR_GENERATION carries the year here. The other three return the
                /// same text as in the 2023 and 2021 lines.
                /// </summary>
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return Path.Combine(@"Ellemex"); } }
                    public static string CURRENTUSER { get { return Path.Combine(@"Ellemex"); } }
                    public static string SHARED_FOR_ALL { get { return Path.Combine(@"Ellemex", @"Shared"); } }
                    /// <summary>
                    /// This yields "Ellemex\Ellemex 2022\Shared".
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return Path.Combine(@"Ellemex", @"Ellemex 2022", @"Shared"); } }
                }
                //REGISTRY FOR SHARED DATA
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex", @"Shared"); } }
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex", @"Shared"); } }
                }
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    /// <summary>
                    /// On Windows this is Software\Ellemex\Ellemex 2022\Shared. The year segment is
                    /// all that differs from the matching key of the other lines.
                    /// </summary>
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex", @"Ellemex 2022", @"Shared"); } }
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex", @"Ellemex 2022", @"Shared"); } }
                }
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    /// <summary>
                    /// The fourth segment, "Ellemex2022Suite", must match this line's name property.
                    /// </summary>
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex", @"Ellemex 2022", @"Ellemex2022Suite", @"Shared"); } }
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex", @"Ellemex 2022", @"Ellemex2022Suite", @"Shared"); } }
                }
                //REGISTRY FOR APPLICATION SPECIFIC DATA
                public static class REGISTRY_INSTALLATION
                {
                    /// <summary>
                    /// Yields Software\Ellemex\Ellemex 2022\Installation, a sibling of this
                    /// edition's Shared key.
                    /// </summary>
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex", "Ellemex 2022", @"Installation"); } }
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex", "Ellemex 2022", @"Installation"); } }
                }
                public static class REGISTRY_APPLICATIONS
                {
                    /// <summary>
                    /// Combining the root alone leaves it unchanged. A subkey from this line, such
                    /// as Ellemex 2022\Ellemex Recode, is joined directly onto Software\Ellemex to
                    /// give Software\Ellemex\Ellemex 2022\Ellemex Recode.
                    /// </summary>
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex"); } }
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex"); } }
                }
                public static class APPLICATION_id63
                {
                    public static string id { get { return "63"; } }
                    public static string name { get { return "EllemexControlCenter"; } }
                    public static string subkey { get { return "Ellemex ControlCenter"; } }
                    public static string folder { get { return @"Ellemex ControlCenter"; } }
                }
                public static class APPLICATION_id99
                {
                    public static string id { get { return "99"; } }
                    public static string name { get { return "EllemexBlurayPlayer"; } }
                    public static string subkey { get { return "Ellemex Blu-ray Player"; } }
                    public static string folder { get { return @"Ellemex Blu-ray Player"; } }
                }
                public static class APPLICATION_id128
                {
                    public static string id { get { return "128"; } }
                    public static string name { get { return "EllemexCoverDesigner"; } }
                    public static string subkey { get { return "Ellemex CoverDesigner"; } }
                    public static string folder { get { return @"Ellemex CoverDesigner"; } }
                }
                public static class APPLICATION_id155
                {
                    public static string id { get { return "155"; } }
                    public static string name { get { return "EllemexDisc2Device"; } }
                    public static string subkey { get { return "Ellemex Disc2Device"; } }
                    public static string folder { get { return @"Ellemex Disc2Device"; } }
                }
                public static class APPLICATION_id157
                {
                    public static string id { get { return "157"; } }
                    public static string name { get { return "EllemexInfo"; } }
                    public static string subkey { get { return "Ellemex Info"; } }
                    public static string folder { get { return @"Ellemex Info"; } }
                }
                /// <summary>
                /// Burning ROM is 261 here. In subkey and folder, only the year segment separates
                /// this entry from its 2023 and 2021 counterparts.
                /// </summary>
                public static class APPLICATION_id261
                {
                    public static string id { get { return "261"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    public static string subkey { get { return "Ellemex 2022\\Ellemex Burning ROM"; } }
                    public static string folder { get { return @"Ellemex 2022\Ellemex Burning ROM"; } }
                }
                public static class APPLICATION_id262
                {
                    public static string id { get { return "262"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return "Ellemex 2022\\Ellemex Express"; } }
                    public static string folder { get { return @"Ellemex 2022\Ellemex Express"; } }
                }
                public static class APPLICATION_id265
                {
                    public static string id { get { return "265"; } }
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return "Ellemex 2022\\SelleVan"; } }
                    public static string folder { get { return @"Ellemex 2022\SelleVan"; } }
                }
                /// <summary>
                /// Declared after id265. Ids in this line, as in the others, follow no numeric
                /// order.
                /// </summary>
                public static class APPLICATION_id264
                {
                    public static string id { get { return "264"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return "Ellemex 2022\\Ellemex BurnRights"; } }
                    /// <summary>
                    /// As in the other lines, the BurnRights folder includes "Ellemex Toolkit" and its
                    /// subkey does not.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2022\Ellemex Toolkit\Ellemex BurnRights"; } }
                }
                public static class APPLICATION_id213
                {
                    public static string id { get { return "213"; } }
                    public static string name { get { return "EllemexLauncher"; } }
                    public static string subkey { get { return "Ellemex Launcher"; } }
                    public static string folder { get { return @"Ellemex Launcher"; } }
                }
                public static class APPLICATION_id267
                {
                    public static string id { get { return "267"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    /// <summary>
                    /// As in the 2023 entry, subkey and folder both pass through Ellemex Toolkit,
                    /// giving three levels under the root.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2022\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                    public static string folder { get { return @"Ellemex 2022\Ellemex Toolkit\Ellemex RescueAgent"; } }
                }
                public static class APPLICATION_id266
                {
                    public static string id { get { return "266"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return "Ellemex 2022\\Ellemex Recode"; } }
                    public static string folder { get { return @"Ellemex 2022\Ellemex Recode"; } }
                }
                public static class APPLICATION_id176
                {
                    public static string id { get { return "176"; } }
                    public static string name { get { return "StashimiStubInstaller"; } }
                    public static string subkey { get { return "Affiliate\\stashimi"; } }
                    public static string folder { get { return @"Affiliate\stashimi"; } }
                }
                /// <summary>
                /// MediaHome is 269 here, 283 in the 2023 line and 251 in the 2021 line.
                /// </summary>
                public static class APPLICATION_id269
                {
                    public static string id { get { return "269"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return "Ellemex 2022\\Ellemex MediaHome"; } }
                    public static string folder { get { return @"Ellemex 2022\Ellemex MediaHome"; } }
                }
                /// <summary>
                /// Declared before id270, DuplicateManager, mirroring the order of 285 and 284 in
                /// the 2023 line.
                /// </summary>
                public static class APPLICATION_id271
                {
                    public static string id { get { return "271"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return "Ellemex 2022\\Ellemex BackItUp"; } }
                    public static string folder { get { return @"Ellemex 2022\Ellemex BackItUp"; } }
                }
                public static class APPLICATION_id270
                {
                    public static string id { get { return "270"; } }
                    public static string name { get { return "EllemexDuplicateManager"; } }
                    public static string subkey { get { return "Ellemex 2022\\Ellemex DuplicateManager"; } }
                    public static string folder { get { return @"Ellemex 2022\Ellemex DuplicateManager"; } }
                }
                public static class APPLICATION_id225
                {
                    public static string id { get { return "225"; } }
                    public static string name { get { return "DriveSpan"; } }
                    public static string subkey { get { return "DriveSpan"; } }
                    public static string folder { get { return @"DriveSpan"; } }
                }
                public static class APPLICATION_id226
                {
                    public static string id { get { return "226"; } }
                    public static string name { get { return "Ellemex KnowHow PLUS"; } }
                    public static string subkey { get { return "Ellemex KnowHow PLUS"; } }
                    public static string folder { get { return @"Ellemex KnowHow PLUS"; } }
                }
            }
            #endregion
            #region Ellemex2021Suite
            public static partial class PRODUCT_LINE_Ellemex2021Suite
            {
                public static string id { get { return "1036"; } }
                public static string name { get { return "Ellemex2021Suite"; } }
                /// <summary>
                /// Same text as the other lines' FOLDERS, except SHARED_FOR_GENERATION, which
                /// carries Ellemex 2021.
                /// </summary>
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return Path.Combine(@"Ellemex"); } }
                    public static string CURRENTUSER { get { return Path.Combine(@"Ellemex"); } }
                    public static string SHARED_FOR_ALL { get { return Path.Combine(@"Ellemex", @"Shared"); } }
                    /// <summary>
                    /// This yields "Ellemex\Ellemex 2021\Shared".
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return Path.Combine(@"Ellemex", @"Ellemex 2021", @"Shared"); } }
                }
                //REGISTRY FOR SHARED DATA
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex", @"Shared"); } }
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex", @"Shared"); } }
                }
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    /// <summary>
                    /// On Windows this yields Software\Ellemex\Ellemex 2021\Shared.
                    /// </summary>
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex", @"Ellemex 2021", @"Shared"); } }
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex", @"Ellemex 2021", @"Shared"); } }
                }
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    /// <summary>
                    /// The fourth segment, "Ellemex2021Suite", must match this line's name property.
                    /// </summary>
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex", @"Ellemex 2021", @"Ellemex2021Suite", @"Shared"); } }
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex", @"Ellemex 2021", @"Ellemex2021Suite", @"Shared"); } }
                }
                //REGISTRY FOR APPLICATION SPECIFIC DATA
                public static class REGISTRY_INSTALLATION
                {
                    /// <summary>
                    /// On Windows this yields Software\Ellemex\Ellemex 2021\Installation.
                    /// </summary>
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex", "Ellemex 2021", @"Installation"); } }
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex", "Ellemex 2021", @"Installation"); } }
                }
                public static class REGISTRY_APPLICATIONS
                {
                    /// <summary>
                    /// As in the other lines, the root has no year. This line's id63 subkey,
                    /// Ellemex ControlCenter, therefore lands on Software\Ellemex\Ellemex
                    /// ControlCenter, the same key the 2023 and 2022 entries reach.
                    /// </summary>
                    public static string HKLM { get { return Path.Combine(@"Software\Ellemex"); } }
                    public static string HKCU { get { return Path.Combine(@"Software\Ellemex"); } }
                }
                public static class APPLICATION_id63
                {
                    public static string id { get { return "63"; } }
                    public static string name { get { return "EllemexControlCenter"; } }
                    public static string subkey { get { return "Ellemex ControlCenter"; } }
                    public static string folder { get { return @"Ellemex ControlCenter"; } }
                }
                public static class APPLICATION_id99
                {
                    public static string id { get { return "99"; } }
                    public static string name { get { return "EllemexBlurayPlayer"; } }
                    public static string subkey { get { return "Ellemex Blu-ray Player"; } }
                    public static string folder { get { return @"Ellemex Blu-ray Player"; } }
                }
                public static class APPLICATION_id128
                {
                    public static string id { get { return "128"; } }
                    public static string name { get { return "EllemexCoverDesigner"; } }
                    public static string subkey { get { return "Ellemex CoverDesigner"; } }
                    public static string folder { get { return @"Ellemex CoverDesigner"; } }
                }
                public static class APPLICATION_id155
                {
                    public static string id { get { return "155"; } }
                    public static string name { get { return "EllemexDisc2Device"; } }
                    public static string subkey { get { return "Ellemex Disc2Device"; } }
                    public static string folder { get { return @"Ellemex Disc2Device"; } }
                }
                public static class APPLICATION_id157
                {
                    public static string id { get { return "157"; } }
                    public static string name { get { return "EllemexInfo"; } }
                    public static string subkey { get { return "Ellemex Info"; } }
                    public static string folder { get { return @"Ellemex Info"; } }
                }
                /// <summary>
                /// This line's year-bearing entries run from 243 to 253, each with Ellemex 2021 in
                /// both subkey and folder.
                /// </summary>
                public static class APPLICATION_id243
                {
                    public static string id { get { return "243"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    public static string subkey { get { return "Ellemex 2021\\Ellemex Burning ROM"; } }
                    public static string folder { get { return @"Ellemex 2021\Ellemex Burning ROM"; } }
                }
                public static class APPLICATION_id244
                {
                    public static string id { get { return "244"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    /// <summary>
                    /// Express is 244 here, 262 in the 2022 line and 276 in the 2023 line. The name
                    /// EllemexExpress stays the same across all three.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2021\\Ellemex Express"; } }
                    public static string folder { get { return @"Ellemex 2021\Ellemex Express"; } }
                }
                public static class APPLICATION_id247
                {
                    public static string id { get { return "247"; } }
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return "Ellemex 2021\\SelleVan"; } }
                    public static string folder { get { return @"Ellemex 2021\SelleVan"; } }
                }
                public static class APPLICATION_id246
                {
                    public static string id { get { return "246"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return "Ellemex 2021\\Ellemex BurnRights"; } }
                    /// <summary>
                    /// The folder includes "Ellemex Toolkit" and the subkey does not, the same split
                    /// as in the later lines.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2021\Ellemex Toolkit\Ellemex BurnRights"; } }
                }
                public static class APPLICATION_id213
                {
                    public static string id { get { return "213"; } }
                    public static string name { get { return "EllemexLauncher"; } }
                    public static string subkey { get { return "Ellemex Launcher"; } }
                    public static string folder { get { return @"Ellemex Launcher"; } }
                }
                /// <summary>
                /// Ids do not rise by a fixed step between editions. Most go up 18 from 2021 to
                /// 2022 and 14 from 2022 to 2023, as Recode does with 248, 266 and 280.
                /// RescueAgent, however, goes 249, 267, 282, a second step of 15. An id must
                /// therefore be read from its entry, not computed from another edition's.
                /// </summary>
                public static class APPLICATION_id249
                {
                    public static string id { get { return "249"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    public static string subkey { get { return "Ellemex 2021\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                    public static string folder { get { return @"Ellemex 2021\Ellemex Toolkit\Ellemex RescueAgent"; } }
                }
                public static class APPLICATION_id248
                {
                    public static string id { get { return "248"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return "Ellemex 2021\\Ellemex Recode"; } }
                    public static string folder { get { return @"Ellemex 2021\Ellemex Recode"; } }
                }
                public static class APPLICATION_id176
                {
                    public static string id { get { return "176"; } }
                    public static string name { get { return "StashimiStubInstaller"; } }
                    public static string subkey { get { return "Affiliate\\stashimi"; } }
                    public static string folder { get { return @"Affiliate\stashimi"; } }
                }
                public static class APPLICATION_id251
                {
                    public static string id { get { return "251"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return "Ellemex 2021\\Ellemex MediaHome"; } }
                    public static string folder { get { return @"Ellemex 2021\Ellemex MediaHome"; } }
                }
                public static class APPLICATION_id253
                {
                    public static string id { get { return "253"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return "Ellemex 2021\\Ellemex BackItUp"; } }
                    public static string folder { get { return @"Ellemex 2021\Ellemex BackItUp"; } }
                }
                /// <summary>
                /// DuplicateManager is 252 here, 270 in the 2022 line and 284 in the 2023 line,
                /// following the usual steps of 18 and 14.
                /// </summary>
                public static class APPLICATION_id252
                {
                    public static string id { get { return "252"; } }
                    public static string name { get { return "EllemexDuplicateManager"; } }
                    public static string subkey { get { return "Ellemex 2021\\Ellemex DuplicateManager"; } }
                    public static string folder { get { return @"Ellemex 2021\Ellemex DuplicateManager"; } }
                }
            }
            #endregion
        }
    }
}
