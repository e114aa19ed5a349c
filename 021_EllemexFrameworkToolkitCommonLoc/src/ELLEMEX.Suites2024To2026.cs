#pragma warning disable 1591

namespace Ellemex.Framework.Toolkit.CommonLocationsData
{
    #region ELLEMEX
    internal static partial class ELLEMEX
    {        
        public static partial class GENERATION_id11
        {
            public static partial class PRODUCT_LINE_Ellemex2026Suite
            {
                /// <summary>
                /// This is the year-scoped shared key for the 2026 line. Both properties return the
                /// same string, so the choice between the machine hive and the user hive depends on
                /// which key the caller opens, not on the path text.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2026\Shared"; } }
                    /// <summary>
                    /// This must stay character-for-character equal to HKLM above. If only one is
                    /// edited, machine-wide and per-user lookups resolve to differently named keys.
                    /// </summary>
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2026\Shared"; } }
                }

                /// <summary>
                /// These keys sit one level below the suite-shared key, so a value stored under
                /// REGISTRY_SHARED_FOR_LINES is not found here, and the reverse is also true.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    /// <summary>
                    /// The suite name is embedded under the year folder, which makes this key
                    /// deeper than REGISTRY_SHARED_FOR_LINES. For example,
                    /// "Software\Ellemex\Ellemex 2026" + "\Ellemex2026Suite\Shared".
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2026\Ellemex2026Suite\Shared"; } }
                    /// <summary>
                    /// This mirrors HKLM exactly, as with every HKLM and HKCU pair in this file.
                    /// </summary>
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2026\Ellemex2026Suite\Shared"; } }
                }

                /// <summary>
                /// Trace: "Software\Ellemex" + "\Ellemex 2026" + "\Installation". The year segment
                /// here has to agree with the "Ellemex 2026\" prefix on the application subkeys
                /// below, or installation data and application keys would sit under different year
                /// folders.
                /// </summary>
                public static class REGISTRY_INSTALLATION
                {
                    /// <summary>
                    /// Installation data is kept per year under "Ellemex 2026", beside the Shared
                    /// key rather than inside it.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2026\Installation"; } }
                    /// <summary>
                    /// This is the per-user copy of the installation key path. It is identical to
                    /// HKLM.
                    /// </summary>
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2026\Installation"; } }
                }

                /// <summary>
                /// The 2025 and 2024 line classes return the same literal for this root. Any change
                /// here has to be repeated in each line to keep the application subkeys resolving
                /// to the same place.
                /// </summary>
                public static class REGISTRY_APPLICATIONS
                {
                    /// <summary>
                    /// This root is the same in every edition. The year appears only inside each
                    /// application's subkey, when it appears at all. Joining this root with
                    /// "Ellemex 2026\Ellemex Express" gives "Software\Ellemex\Ellemex 2026\Ellemex
                    /// Express".
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex"; } }
                    /// <summary>
                    /// The per-user root is the same text as the machine root.
                    /// </summary>
                    public static string HKCU { get { return @"Software\Ellemex"; } }
                }

                /// <summary>
                /// Entries whose subkey has no year prefix resolve to one key for every line that
                /// lists them. For example, "Software\Ellemex" + "\" + "Ellemex ControlCenter"
                /// gives "Software\Ellemex\Ellemex ControlCenter" here, in the 2025 class and in
                /// the 2024 class alike, so settings stored there are shared across editions.
                /// </summary>
                public static class APPLICATION_id63
                {
                    /// <summary>
                    /// Ids are returned as text. Compare them as strings, such as "63", not as
                    /// integers. The same "63" appears in all three line classes.
                    /// </summary>
                    public static string id { get { return @"63"; } }
                    /// <summary>
                    /// The name has no space ("EllemexControlCenter"), while subkey and folder do
                    /// ("Ellemex ControlCenter"). Code that looks an entry up by display key must
                    /// use subkey, not name.
                    /// </summary>
                    public static string name { get { return @"EllemexControlCenter"; } }
                    public static string subkey { get { return @"Ellemex ControlCenter"; } }
                    public static string folder { get { return @"Ellemex ControlCenter"; } }
                }

                /// <summary>
                /// This is year-independent like id63. Its subkey resolves to
                /// "Software\Ellemex\Ellemex Blu-ray Player" in each line that lists it.
                /// </summary>
                public static class APPLICATION_id99
                {
                    public static string id { get { return @"99"; } }
                    /// <summary>
                    /// The name is written "Bluray" without a hyphen, but the subkey and folder use
                    /// "Blu-ray". The registry path cannot be rebuilt from the name.
                    /// </summary>
                    public static string name { get { return @"EllemexBlurayPlayer"; } }
                    public static string subkey { get { return @"Ellemex Blu-ray Player"; } }
                    public static string folder { get { return @"Ellemex Blu-ray Player"; } }
                }

                /// <summary>
                /// CoverDesigner keeps the same id 128 and the same unprefixed subkey and folder in
                /// all three lines.
                /// </summary>
                public static class APPLICATION_id128
                {
                    public static string id { get { return @"128"; } }
                    public static string name { get { return @"EllemexCoverDesigner"; } }
                    public static string subkey { get { return @"Ellemex CoverDesigner"; } }
                    public static string folder { get { return @"Ellemex CoverDesigner"; } }
                }

                /// <summary>
                /// Another year-independent entry. Name, subkey and folder differ only by the space
                /// after "Ellemex".
                /// </summary>
                public static class APPLICATION_id155
                {
                    public static string id { get { return @"155"; } }
                    public static string name { get { return @"EllemexDisc2Device"; } }
                    public static string subkey { get { return @"Ellemex Disc2Device"; } }
                    public static string folder { get { return @"Ellemex Disc2Device"; } }
                }

                /// <summary>
                /// Info shares id 157 and the key "Software\Ellemex\Ellemex Info" across the three
                /// lines.
                /// </summary>
                public static class APPLICATION_id157
                {
                    public static string id { get { return @"157"; } }
                    public static string name { get { return @"EllemexInfo"; } }
                    public static string subkey { get { return @"Ellemex Info"; } }
                    public static string folder { get { return @"Ellemex Info"; } }
                }

                /// <summary>
                /// Year-prefixed products get a new id in each line. Burning ROM is "332" here,
                /// "310" in 2025 and "294" in 2024, while its name "EllemexBurningROM" stays the
                /// same. The id picks the edition; the name alone does not.
                /// </summary>
                public static class APPLICATION_id332
                {
                    public static string id { get { return @"332"; } }
                    /// <summary>
                    /// The name joins "Burning" and "ROM" with no spaces, but the subkey and folder
                    /// use "Burning ROM".
                    /// </summary>
                    public static string name { get { return @"EllemexBurningROM"; } }
                    /// <summary>
                    /// Year-scoped subkeys begin with "Ellemex 2026\". Keys for different editions
                    /// of the same product therefore never collide.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2026\Ellemex Burning ROM"; } }
                    /// <summary>
                    /// Here the folder text matches the subkey, including the backslash that
                    /// separates the year segment from the product segment.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2026\Ellemex Burning ROM"; } }
                }

                /// <summary>
                /// Express follows the same pattern: ids 333, 311 and 295 across 2026, 2025 and
                /// 2024, and a subkey prefixed with that year.
                /// </summary>
                public static class APPLICATION_id333
                {
                    public static string id { get { return @"333"; } }
                    public static string name { get { return @"EllemexExpress"; } }
                    /// <summary>
                    /// This resolves to "Software\Ellemex\Ellemex 2026\Ellemex Express" when joined
                    /// with the REGISTRY_APPLICATIONS root.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2026\Ellemex Express"; } }
                    public static string folder { get { return @"Ellemex 2026\Ellemex Express"; } }
                }

                /// <summary>
                /// The name "SelleVan" shares no text with the subkey's "Ellemex Vision". The same
                /// pairing appears for ids 314 and 298 in the other lines.
                /// </summary>
                public static class APPLICATION_id336
                {
                    public static string id { get { return @"336"; } }
                    public static string name { get { return @"SelleVan"; } }
                    /// <summary>
                    /// The full key is "Software\Ellemex\Ellemex 2026\Ellemex Vision".
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2026\Ellemex Vision"; } }
                    public static string folder { get { return @"Ellemex 2026\Ellemex Vision"; } }
                }

                /// <summary>
                /// Id 335 is declared after 336. The nested classes are not in id order, so nothing
                /// may assume that declaration order matches numeric order.
                /// </summary>
                public static class APPLICATION_id335
                {
                    public static string id { get { return @"335"; } }
                    public static string name { get { return @"EllemexBurnRights"; } }
                    /// <summary>
                    /// Trace: "Software\Ellemex" + "\Ellemex 2026\Ellemex BurnRights". This key
                    /// path has two segments below the root, while the folder below has three.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2026\Ellemex BurnRights"; } }
                    /// <summary>
                    /// BurnRights is the one entry whose folder sits one level deeper than its
                    /// subkey: the files live under "Ellemex 2026\Ellemex Toolkit\Ellemex
                    /// BurnRights" while the settings key has no "Ellemex Toolkit" part. Code that
                    /// builds a folder path from subkey, or a key from folder, will miss this
                    /// product. Always read each property on its own.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2026\Ellemex Toolkit\Ellemex BurnRights"; } }
                }

                /// <summary>
                /// The Launcher keeps id 213 and the unprefixed "Ellemex Launcher" path in all
                /// three lines, so one key serves every edition that lists it.
                /// </summary>
                public static class APPLICATION_id213
                {
                    public static string id { get { return @"213"; } }
                    public static string name { get { return @"EllemexLauncher"; } }
                    public static string subkey { get { return @"Ellemex Launcher"; } }
                    public static string folder { get { return @"Ellemex Launcher"; } }
                }

                /// <summary>
                /// RescueAgent ids are 339, 317 and 301 across the three lines. Each is nested in
                /// the same Toolkit layout under its own year.
                /// </summary>
                public static class APPLICATION_id339
                {
                    public static string id { get { return @"339"; } }
                    public static string name { get { return @"EllemexRescueAgent"; } }
                    /// <summary>
                    /// RescueAgent is nested under "Ellemex Toolkit" in both the subkey and the
                    /// folder, unlike BurnRights, where only the folder is nested.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2026\Ellemex Toolkit\Ellemex RescueAgent"; } }
                    /// <summary>
                    /// The folder repeats the three-segment subkey, so it does not share the
                    /// BurnRights subkey-versus-folder split.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2026\Ellemex Toolkit\Ellemex RescueAgent"; } }
                }

                /// <summary>
                /// Recode ids are 337, 315 and 299 across the lines, each with the matching year
                /// prefix.
                /// </summary>
                public static class APPLICATION_id337
                {
                    public static string id { get { return @"337"; } }
                    public static string name { get { return @"EllemexRecode"; } }
                    public static string subkey { get { return @"Ellemex 2026\Ellemex Recode"; } }
                    public static string folder { get { return @"Ellemex 2026\Ellemex Recode"; } }
                }

                /// <summary>
                /// Id 176 and both paths are the same in all three lines, so this affiliate entry
                /// resolves to one key and one folder regardless of edition.
                /// </summary>
                public static class APPLICATION_id176
                {
                    public static string id { get { return @"176"; } }
                    /// <summary>
                    /// The name does not begin with "Ellemex", and both paths sit under "Affiliate"
                    /// rather than under a product folder. Code that filters entries by a product
                    /// prefix will skip this one.
                    /// </summary>
                    public static string name { get { return @"StashimiStubInstaller"; } }
                    /// <summary>
                    /// The segment "stashimi" is lowercase, while the name starts with a capital.
                    /// Windows registry key names are case-insensitive, so the key still resolves
                    /// to "Software\Ellemex\Affiliate\stashimi".
                    /// </summary>
                    public static string subkey { get { return @"Affiliate\stashimi"; } }
                    public static string folder { get { return @"Affiliate\stashimi"; } }
                }

                /// <summary>
                /// MediaHome ids are 340, 318 and 302. It is the last entry declared in the 2024
                /// line.
                /// </summary>
                public static class APPLICATION_id340
                {
                    public static string id { get { return @"340"; } }
                    public static string name { get { return @"EllemexMediaHome"; } }
                    public static string subkey { get { return @"Ellemex 2026\Ellemex MediaHome"; } }
                    public static string folder { get { return @"Ellemex 2026\Ellemex MediaHome"; } }
                }

                /// <summary>
                /// Id 342 is declared before 341, another case where file order and id order
                /// differ.
                /// </summary>
                public static class APPLICATION_id342
                {
                    public static string id { get { return @"342"; } }
                    public static string name { get { return @"EllemexBackItUp"; } }
                    /// <summary>
                    /// BackItUp's key is "Software\Ellemex\Ellemex 2026\Ellemex BackItUp"; in 2025
                    /// the same product is id 320.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2026\Ellemex BackItUp"; } }
                    public static string folder { get { return @"Ellemex 2026\Ellemex BackItUp"; } }
                }

                /// <summary>
                /// DuplicateManager is id 341 here and 319 in 2025.
                /// </summary>
                public static class APPLICATION_id341
                {
                    public static string id { get { return @"341"; } }
                    public static string name { get { return @"EllemexDuplicateManager"; } }
                    public static string subkey { get { return @"Ellemex 2026\Ellemex DuplicateManager"; } }
                    public static string folder { get { return @"Ellemex 2026\Ellemex DuplicateManager"; } }
                }

                /// <summary>
                /// The name runs the words together ("EllemexAIPhotoTagger"), while the subkey
                /// spells them out with spaces.
                /// </summary>
                public static class APPLICATION_id343
                {
                    public static string id { get { return @"343"; } }
                    public static string name { get { return @"EllemexAIPhotoTagger"; } }
                    public static string subkey { get { return @"Ellemex 2026\Ellemex AI Photo Tagger"; } }
                    /// <summary>
                    /// The folder name "BraveRex" differs from the subkey's "Ellemex AI Photo
                    /// Tagger". The installed directory and the registry key cannot be matched by
                    /// name.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2026\BraveRex"; } }
                }

                /// <summary>
                /// The name "NorveBex" does not match the subkey's "Ellemex USBxCOPY", and the
                /// folder uses the subkey form, so only subkey and folder agree.
                /// </summary>
                public static class APPLICATION_id344
                {
                    public static string id { get { return @"344"; } }
                    public static string name { get { return @"NorveBex"; } }
                    public static string subkey { get { return @"Ellemex 2026\Ellemex USBxCOPY"; } }
                    public static string folder { get { return @"Ellemex 2026\Ellemex USBxCOPY"; } }
                }

                /// <summary>
                /// PhotoSnap is id 345 here and 324 in 2025.
                /// </summary>
                public static class APPLICATION_id345
                {
                    public static string id { get { return @"345"; } }
                    /// <summary>
                    /// Display names are not uniform: some have a space after "Ellemex" ("Ellemex
                    /// PhotoSnap") and others do not ("SelleVan"). Compare names exactly as
                    /// stored and do not split or normalise them.
                    /// </summary>
                    public static string name { get { return @"Ellemex PhotoSnap"; } }
                    public static string subkey { get { return @"Ellemex 2026\Ellemex PhotoSnap"; } }
                    public static string folder { get { return @"Ellemex 2026\Ellemex PhotoSnap"; } }
                }

                public static class APPLICATION_id225
                {
                    public static string id { get { return @"225"; } }
                    /// <summary>
                    /// DriveSpan carries no "Ellemex" prefix in any field, and it has the same id
                    /// 225 in every edition.
                    /// </summary>
                    public static string name { get { return @"DriveSpan"; } }
                    /// <summary>
                    /// This resolves to "Software\Ellemex\DriveSpan", directly under the company
                    /// root beside the year folders. In both the 2026 and 2025 lines it points at
                    /// the same key.
                    /// </summary>
                    public static string subkey { get { return @"DriveSpan"; } }
                    public static string folder { get { return @"DriveSpan"; } }
                }

                /// <summary>
                /// All three text fields are the identical string "Ellemex KnowHow PLUS", with no
                /// year. The 2025 entry with id 226 returns the same values.
                /// </summary>
                public static class APPLICATION_id226
                {
                    public static string id { get { return @"226"; } }
                    public static string name { get { return @"Ellemex KnowHow PLUS"; } }
                    public static string subkey { get { return @"Ellemex KnowHow PLUS"; } }
                    public static string folder { get { return @"Ellemex KnowHow PLUS"; } }
                }

                /// <summary>
                /// The name has spaces, unlike the older entries such as "EllemexBurningROM". The
                /// subkey takes the 2026 year prefix; in 2025 this product is id 325.
                /// </summary>
                public static class APPLICATION_id346
                {
                    public static string id { get { return @"346"; } }
                    public static string name { get { return @"Ellemex DVD Player"; } }
                    public static string subkey { get { return @"Ellemex 2026\Ellemex DVD Player"; } }
                    public static string folder { get { return @"Ellemex 2026\Ellemex DVD Player"; } }
                }

                /// <summary>
                /// Motion Tracker is id 347 here and 327 in 2025, each under its own year folder.
                /// </summary>
                public static class APPLICATION_id347
                {
                    public static string id { get { return @"347"; } }
                    public static string name { get { return @"Ellemex Motion Tracker"; } }
                    public static string subkey { get { return @"Ellemex 2026\Ellemex Motion Tracker"; } }
                    public static string folder { get { return @"Ellemex 2026\Ellemex Motion Tracker"; } }
                }

                /// <summary>
                /// Screen Recorder keeps id 330 and an unprefixed subkey in both the 2026 and 2025
                /// lines, so both editions read and write "Software\Ellemex\Ellemex Screen
                /// Recorder".
                /// </summary>
                public static class APPLICATION_id330
                {
                    public static string id { get { return @"330"; } }
                    public static string name { get { return @"Ellemex Screen Recorder"; } }
                    public static string subkey { get { return @"Ellemex Screen Recorder"; } }
                    public static string folder { get { return @"Ellemex Screen Recorder"; } }
                }

                public static class APPLICATION_id348
                {
                    public static string id { get { return @"348"; } }
                    public static string name { get { return @"Ellemex AI Video Upscaler"; } }
                    /// <summary>
                    /// This subkey has no "Ellemex 2026\" prefix, but the folder below does. The
                    /// settings key is shared with any other edition that uses the same subkey,
                    /// while the install directory is per edition.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex AI Video Upscaler"; } }
                    /// <summary>
                    /// Trace: the folder is "Ellemex 2026\Ellemex AI Video Upscaler", but the key
                    /// is "Software\Ellemex\Ellemex AI Video Upscaler". The 2025 entry id 329
                    /// returns the same subkey, so both lines reach one key while using separate
                    /// folders.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2026\Ellemex AI Video Upscaler"; } }
                }
            }
            /// <summary>
            /// Unlike the 2026 and 2024 line classes, this class is not declared partial, so all of
            /// its members must sit in this one declaration. Splitting it across files would need
            /// the partial modifier added here first.
            /// </summary>
            public static class PRODUCT_LINE_Ellemex2025Suite
            {
                #region PRODUCT_LINE
                // Ellemex2025Suite
                public static string id { get { return @"1040"; } }
                /// <summary>
                /// The line name is the same text as the suite segment inside
                /// REGISTRY_SHARED_FOR_APPLICATIONS below, "Ellemex2025Suite".
                /// </summary>
                public static string name { get { return @"Ellemex2025Suite"; } }
                #endregion

                #region FOLDERS
                /// <summary>
                /// ALLUSERS and CURRENTUSER return the same "Ellemex". Whatever separates the
                /// all-users and current-user locations has to come from the base directory these
                /// names are combined with.
                /// </summary>
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return @"Ellemex"; } }
                    public static string CURRENTUSER { get { return @"Ellemex"; } }
                    /// <summary>
                    /// This matches REGISTRY_SHARED_FOR_ALL with the leading "Software\" removed:
                    /// "Ellemex\Shared" versus "Software\Ellemex\Shared".
                    /// </summary>
                    public static string SHARED_FOR_ALL { get { return @"Ellemex\Shared"; } }
                    /// <summary>
                    /// The year segment "Ellemex 2025" matches the one in
                    /// REGISTRY_SHARED_FOR_LINES, so folder and registry stay parallel.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return @"Ellemex\Ellemex 2025\Shared"; } }
                }
                #endregion

                #region REGISTRY
                /// <summary>
                /// This key has no year, so every edition reads and writes the same
                /// "Software\Ellemex\Shared". Anything written here is seen by all editions.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    /// <summary>
                    /// The 2024 line returns the identical path, so both lines share this key.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Shared"; } }
                }

                /// <summary>
                /// Year-scoped shared key. It sits under "Ellemex 2025" and is separate from the
                /// 2026 and 2024 keys.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2025\Shared"; } }
                    /// <summary>
                    /// The per-user copy matches HKLM; both resolve to the "Ellemex 2025" shared
                    /// folder in the registry.
                    /// </summary>
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2025\Shared"; } }
                }

                /// <summary>
                /// The same layout as the 2026 line, with the suite segment "Ellemex2025Suite"
                /// under the year folder.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2025\Ellemex2025Suite\Shared"; } }
                    /// <summary>
                    /// HKCU is the same text as HKLM above.
                    /// </summary>
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2025\Ellemex2025Suite\Shared"; } }
                }

                /// <summary>
                /// Trace: "Software\Ellemex" + "\Ellemex 2025" + "\Installation". This sits beside
                /// "Ellemex 2025\Shared", not inside it.
                /// </summary>
                public static class REGISTRY_INSTALLATION
                {
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2025\Installation"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2025\Installation"; } }
                }

                /// <summary>
                /// This is the same root as in the 2026 and 2024 lines. It is the base for every
                /// 2025 application subkey below.
                /// </summary>
                public static class REGISTRY_APPLICATIONS
                {
                    public static string HKLM { get { return @"Software\Ellemex"; } }
                    public static string HKCU { get { return @"Software\Ellemex"; } }
                }
                #endregion

                #region Applications
                /// <summary>
                /// These values are identical to the 2026 entry with id 63. A rename has to be made
                /// in each line class to keep them resolving to the same key.
                /// </summary>
                public static class APPLICATION_id63
                {
                    public static string id { get { return @"63"; } }
                    public static string name { get { return @"EllemexControlCenter"; } }
                    public static string subkey { get { return @"Ellemex ControlCenter"; } }
                    public static string folder { get { return @"Ellemex ControlCenter"; } }
                }

                /// <summary>
                /// This is the same Blu-ray entry as in 2026: id 99 and no year prefix.
                /// </summary>
                public static class APPLICATION_id99
                {
                    public static string id { get { return @"99"; } }
                    public static string name { get { return @"EllemexBlurayPlayer"; } }
                    public static string subkey { get { return @"Ellemex Blu-ray Player"; } }
                    public static string folder { get { return @"Ellemex Blu-ray Player"; } }
                }

                /// <summary>
                /// CoverDesigner has the same id and paths as in the other two lines.
                /// </summary>
                public static class APPLICATION_id128
                {
                    public static string id { get { return @"128"; } }
                    public static string name { get { return @"EllemexCoverDesigner"; } }
                    public static string subkey { get { return @"Ellemex CoverDesigner"; } }
                    public static string folder { get { return @"Ellemex CoverDesigner"; } }
                }

                /// <summary>
                /// Disc2Device is shared across lines by the same unprefixed subkey.
                /// </summary>
                public static class APPLICATION_id155
                {
                    public static string id { get { return @"155"; } }
                    public static string name { get { return @"EllemexDisc2Device"; } }
                    public static string subkey { get { return @"Ellemex Disc2Device"; } }
                    public static string folder { get { return @"Ellemex Disc2Device"; } }
                }

                /// <summary>
                /// Info keeps id 157 and an unprefixed path in 2025 as well.
                /// </summary>
                public static class APPLICATION_id157
                {
                    public static string id { get { return @"157"; } }
                    public static string name { get { return @"EllemexInfo"; } }
                    public static string subkey { get { return @"Ellemex Info"; } }
                    public static string folder { get { return @"Ellemex Info"; } }
                }

                public static class APPLICATION_id310
                {
                    public static string id { get { return @"310"; } }
                    public static string name { get { return @"EllemexBurningROM"; } }
                    /// <summary>
                    /// Prefixed with "Ellemex 2025\". This keeps 2025 keys apart from the 2024 and
                    /// 2026 keys of the same product.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2025\Ellemex Burning ROM"; } }
                    /// <summary>
                    /// The folder repeats the year-prefixed subkey, giving "Ellemex 2025\Ellemex
                    /// Burning ROM".
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2025\Ellemex Burning ROM"; } }
                }

                /// <summary>
                /// Express is id 311 in this line. Its key resolves to "Software\Ellemex\Ellemex
                /// 2025\Ellemex Express".
                /// </summary>
                public static class APPLICATION_id311
                {
                    public static string id { get { return @"311"; } }
                    public static string name { get { return @"EllemexExpress"; } }
                    public static string subkey { get { return @"Ellemex 2025\Ellemex Express"; } }
                    public static string folder { get { return @"Ellemex 2025\Ellemex Express"; } }
                }

                /// <summary>
                /// The name is again "SelleVan", while the subkey says "Ellemex Vision". The id
                /// here is 314.
                /// </summary>
                public static class APPLICATION_id314
                {
                    public static string id { get { return @"314"; } }
                    public static string name { get { return @"SelleVan"; } }
                    public static string subkey { get { return @"Ellemex 2025\Ellemex Vision"; } }
                    public static string folder { get { return @"Ellemex 2025\Ellemex Vision"; } }
                }

                /// <summary>
                /// BurnRights is id 313 in 2025. Its subkey resolves to "Software\Ellemex\Ellemex
                /// 2025\Ellemex BurnRights".
                /// </summary>
                public static class APPLICATION_id313
                {
                    public static string id { get { return @"313"; } }
                    public static string name { get { return @"EllemexBurnRights"; } }
                    public static string subkey { get { return @"Ellemex 2025\Ellemex BurnRights"; } }
                    /// <summary>
                    /// As in the other editions, the BurnRights folder adds "Ellemex Toolkit" that
                    /// the subkey lacks. Do not derive one value from the other.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2025\Ellemex Toolkit\Ellemex BurnRights"; } }
                }

                /// <summary>
                /// The Launcher's entry is the same as in 2026 and 2024.
                /// </summary>
                public static class APPLICATION_id213
                {
                    public static string id { get { return @"213"; } }
                    public static string name { get { return @"EllemexLauncher"; } }
                    public static string subkey { get { return @"Ellemex Launcher"; } }
                    public static string folder { get { return @"Ellemex Launcher"; } }
                }

                public static class APPLICATION_id317
                {
                    public static string id { get { return @"317"; } }
                    public static string name { get { return @"EllemexRescueAgent"; } }
                    /// <summary>
                    /// RescueAgent is nested under "Ellemex Toolkit" for both subkey and folder.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2025\Ellemex Toolkit\Ellemex RescueAgent"; } }
                    /// <summary>
                    /// The folder equals the subkey, so both go through "Ellemex Toolkit".
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2025\Ellemex Toolkit\Ellemex RescueAgent"; } }
                }

                /// <summary>
                /// Recode is id 315, placed under the 2025 year folder.
                /// </summary>
                public static class APPLICATION_id315
                {
                    public static string id { get { return @"315"; } }
                    public static string name { get { return @"EllemexRecode"; } }
                    public static string subkey { get { return @"Ellemex 2025\Ellemex Recode"; } }
                    public static string folder { get { return @"Ellemex 2025\Ellemex Recode"; } }
                }

                /// <summary>
                /// The affiliate entry has the same values as in the other lines.
                /// </summary>
                public static class APPLICATION_id176
                {
                    public static string id { get { return @"176"; } }
                    public static string name { get { return @"StashimiStubInstaller"; } }
                    public static string subkey { get { return @"Affiliate\stashimi"; } }
                    public static string folder { get { return @"Affiliate\stashimi"; } }
                }

                /// <summary>
                /// MediaHome is id 318, under "Ellemex 2025".
                /// </summary>
                public static class APPLICATION_id318
                {
                    public static string id { get { return @"318"; } }
                    public static string name { get { return @"EllemexMediaHome"; } }
                    public static string subkey { get { return @"Ellemex 2025\Ellemex MediaHome"; } }
                    public static string folder { get { return @"Ellemex 2025\Ellemex MediaHome"; } }
                }

                /// <summary>
                /// Id 320 is declared before 319, as the 2026 line does with 342 and 341.
                /// </summary>
                public static class APPLICATION_id320
                {
                    public static string id { get { return @"320"; } }
                    public static string name { get { return @"EllemexBackItUp"; } }
                    public static string subkey { get { return @"Ellemex 2025\Ellemex BackItUp"; } }
                    public static string folder { get { return @"Ellemex 2025\Ellemex BackItUp"; } }
                }

                /// <summary>
                /// DuplicateManager is id 319 with the 2025 prefix.
                /// </summary>
                public static class APPLICATION_id319
                {
                    public static string id { get { return @"319"; } }
                    public static string name { get { return @"EllemexDuplicateManager"; } }
                    public static string subkey { get { return @"Ellemex 2025\Ellemex DuplicateManager"; } }
                    public static string folder { get { return @"Ellemex 2025\Ellemex DuplicateManager"; } }
                }

                public static class APPLICATION_id321
                {
                    public static string id { get { return @"321"; } }
                    public static string name { get { return @"EllemexAIPhotoTagger"; } }
                    /// <summary>
                    /// The subkey resolves to "Software\Ellemex\Ellemex 2025\Ellemex AI Photo
                    /// Tagger", while the folder below ends in "BraveRex".
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2025\Ellemex AI Photo Tagger"; } }
                    /// <summary>
                    /// The folder "BraveRex" and the subkey "Ellemex AI Photo Tagger" name the
                    /// same product differently. Keep both values as they are.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2025\BraveRex"; } }
                }

                /// <summary>
                /// The name "NorveBex" is paired with subkey "Ellemex USBxCOPY", as in the 2026
                /// entry with id 344.
                /// </summary>
                public static class APPLICATION_id322
                {
                    public static string id { get { return @"322"; } }
                    public static string name { get { return @"NorveBex"; } }
                    public static string subkey { get { return @"Ellemex 2025\Ellemex USBxCOPY"; } }
                    public static string folder { get { return @"Ellemex 2025\Ellemex USBxCOPY"; } }
                }

                /// <summary>
                /// AI Image Upscaler puts the year prefix on both the subkey and the folder. This
                /// differs from the AI Video Upscaler entry further down, whose subkey has no year.
                /// </summary>
                public static class APPLICATION_id323
                {
                    public static string id { get { return @"323"; } }
                    public static string name { get { return @"Ellemex AI Image Upscaler"; } }
                    public static string subkey { get { return @"Ellemex 2025\Ellemex AI Image Upscaler"; } }
                    public static string folder { get { return @"Ellemex 2025\Ellemex AI Image Upscaler"; } }
                }

                /// <summary>
                /// The name has a space, as in 2026, and the subkey carries the 2025 prefix.
                /// </summary>
                public static class APPLICATION_id324
                {
                    public static string id { get { return @"324"; } }
                    public static string name { get { return @"Ellemex PhotoSnap"; } }
                    public static string subkey { get { return @"Ellemex 2025\Ellemex PhotoSnap"; } }
                    public static string folder { get { return @"Ellemex 2025\Ellemex PhotoSnap"; } }
                }

                /// <summary>
                /// DriveSpan has the same values as in 2026, so both lines use
                /// "Software\Ellemex\DriveSpan".
                /// </summary>
                public static class APPLICATION_id225
                {
                    public static string id { get { return @"225"; } }
                    public static string name { get { return @"DriveSpan"; } }
                    public static string subkey { get { return @"DriveSpan"; } }
                    public static string folder { get { return @"DriveSpan"; } }
                }

                /// <summary>
                /// KnowHow PLUS uses one string for name, subkey and folder, with no year.
                /// </summary>
                public static class APPLICATION_id226
                {
                    public static string id { get { return @"226"; } }
                    public static string name { get { return @"Ellemex KnowHow PLUS"; } }
                    public static string subkey { get { return @"Ellemex KnowHow PLUS"; } }
                    public static string folder { get { return @"Ellemex KnowHow PLUS"; } }
                }

                /// <summary>
                /// DVD Player is id 325 here, under "Ellemex 2025".
                /// </summary>
                public static class APPLICATION_id325
                {
                    public static string id { get { return @"325"; } }
                    public static string name { get { return @"Ellemex DVD Player"; } }
                    public static string subkey { get { return @"Ellemex 2025\Ellemex DVD Player"; } }
                    public static string folder { get { return @"Ellemex 2025\Ellemex DVD Player"; } }
                }

                /// <summary>
                /// Motion Tracker is id 327 in 2025, with the year-prefixed subkey and folder.
                /// </summary>
                public static class APPLICATION_id327
                {
                    public static string id { get { return @"327"; } }
                    public static string name { get { return @"Ellemex Motion Tracker"; } }
                    public static string subkey { get { return @"Ellemex 2025\Ellemex Motion Tracker"; } }
                    public static string folder { get { return @"Ellemex 2025\Ellemex Motion Tracker"; } }
                }

                /// <summary>
                /// Screen Recorder uses the same id and the same unprefixed key as the 2026 entry,
                /// so the two lines share its settings.
                /// </summary>
                public static class APPLICATION_id330
                {
                    public static string id { get { return @"330"; } }
                    public static string name { get { return @"Ellemex Screen Recorder"; } }
                    public static string subkey { get { return @"Ellemex Screen Recorder"; } }
                    public static string folder { get { return @"Ellemex Screen Recorder"; } }
                }

                public static class APPLICATION_id329
                {
                    public static string id { get { return @"329"; } }
                    public static string name { get { return @"Ellemex AI Video Upscaler"; } }
                    /// <summary>
                    /// This returns the same unprefixed subkey as the 2026 entry with id 348. Both
                    /// lines' settings therefore go to "Software\Ellemex\Ellemex AI Video
                    /// Upscaler".
                    /// </summary>
                    public static string subkey { get { return @"Ellemex AI Video Upscaler"; } }
                    /// <summary>
                    /// The folder carries the year, unlike the subkey, so the install directories
                    /// of the 2025 and 2026 editions stay separate.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2025\Ellemex AI Video Upscaler"; } }
                }
                #endregion
            }

            public static partial class PRODUCT_LINE_Ellemex2024Suite
            {
                #region PRODUCT_LINE
                /// <summary>
                /// The line id is text, "1039" here beside "1040" in the 2025 line.
                /// </summary>
                public static string id { get { return @"1039"; } }
                /// <summary>
                /// This matches the suite segment "Ellemex2024Suite" used in
                /// REGISTRY_SHARED_FOR_APPLICATIONS below.
                /// </summary>
                public static string name { get { return @"Ellemex2024Suite"; } }
                #endregion

                #region FOLDERS
                /// <summary>
                /// The values are the same as the 2025 FOLDERS class except for the year in
                /// SHARED_FOR_GENERATION.
                /// </summary>
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return @"Ellemex"; } }
                    public static string CURRENTUSER { get { return @"Ellemex"; } }
                    /// <summary>
                    /// This has no year, so the same "Ellemex\Shared" folder is returned by the
                    /// 2025 line too.
                    /// </summary>
                    public static string SHARED_FOR_ALL { get { return @"Ellemex\Shared"; } }
                    /// <summary>
                    /// The year segment "Ellemex 2024" matches REGISTRY_SHARED_FOR_LINES below.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return @"Ellemex\Ellemex 2024\Shared"; } }
                }
                #endregion

                #region REGISTRY
                /// <summary>
                /// This is the same yearless path as in 2025, so the 2024 and 2025 code both read
                /// and write "Software\Ellemex\Shared".
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM { get { return @"Software\Ellemex\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Shared"; } }
                }

                /// <summary>
                /// The year-scoped shared key resolves to "Software\Ellemex\Ellemex 2024\Shared",
                /// which is separate from the 2025 and 2026 keys.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2024\Shared"; } }
                    /// <summary>
                    /// The per-user path equals HKLM.
                    /// </summary>
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2024\Shared"; } }
                }

                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    /// <summary>
                    /// The suite segment "Ellemex2024Suite" follows the same layout as the other
                    /// lines.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2024\Ellemex2024Suite\Shared"; } }
                    /// <summary>
                    /// HKCU repeats HKLM exactly.
                    /// </summary>
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2024\Ellemex2024Suite\Shared"; } }
                }

                /// <summary>
                /// Trace: "Software\Ellemex" + "\Ellemex 2024" + "\Installation", beside the 2024
                /// Shared key.
                /// </summary>
                public static class REGISTRY_INSTALLATION
                {
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2024\Installation"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2024\Installation"; } }
                }

                /// <summary>
                /// This root is identical in all three lines. Every 2024 application subkey is
                /// relative to it.
                /// </summary>
                public static class REGISTRY_APPLICATIONS
                {
                    public static string HKLM { get { return @"Software\Ellemex"; } }
                    public static string HKCU { get { return @"Software\Ellemex"; } }
                }
                #endregion

                #region Applications
                /// <summary>
                /// The first five application classes match the 2025 and 2026 entries field for
                /// field, so their keys are shared with those editions.
                /// </summary>
                public static class APPLICATION_id63
                {
                    public static string id { get { return @"63"; } }
                    public static string name { get { return @"EllemexControlCenter"; } }
                    public static string subkey { get { return @"Ellemex ControlCenter"; } }
                    public static string folder { get { return @"Ellemex ControlCenter"; } }
                }

                public static class APPLICATION_id99
                {
                    public static string id { get { return @"99"; } }
                    public static string name { get { return @"EllemexBlurayPlayer"; } }
                    public static string subkey { get { return @"Ellemex Blu-ray Player"; } }
                    public static string folder { get { return @"Ellemex Blu-ray Player"; } }
                }

                public static class APPLICATION_id128
                {
                    public static string id { get { return @"128"; } }
                    public static string name { get { return @"EllemexCoverDesigner"; } }
                    public static string subkey { get { return @"Ellemex CoverDesigner"; } }
                    public static string folder { get { return @"Ellemex CoverDesigner"; } }
                }

                public static class APPLICATION_id155
                {
                    public static string id { get { return @"155"; } }
                    public static string name { get { return @"EllemexDisc2Device"; } }
                    public static string subkey { get { return @"Ellemex Disc2Device"; } }
                    public static string folder { get { return @"Ellemex Disc2Device"; } }
                }

                public static class APPLICATION_id157
                {
                    public static string id { get { return @"157"; } }
                    public static string name { get { return @"EllemexInfo"; } }
                    public static string subkey { get { return @"Ellemex Info"; } }
                    public static string folder { get { return @"Ellemex Info"; } }
                }

                /// <summary>
                /// Burning ROM is id 294 in this line.
                /// </summary>
                public static class APPLICATION_id294
                {
                    public static string id { get { return @"294"; } }
                    public static string name { get { return @"EllemexBurningROM"; } }
                    /// <summary>
                    /// Prefixed with "Ellemex 2024\" to keep it apart from the same product in
                    /// other years.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2024\Ellemex Burning ROM"; } }
                    /// <summary>
                    /// The folder repeats the 2024-prefixed subkey.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2024\Ellemex Burning ROM"; } }
                }

                /// <summary>
                /// Express is id 295, resolving to "Software\Ellemex\Ellemex 2024\Ellemex Express".
                /// </summary>
                public static class APPLICATION_id295
                {
                    public static string id { get { return @"295"; } }
                    public static string name { get { return @"EllemexExpress"; } }
                    public static string subkey { get { return @"Ellemex 2024\Ellemex Express"; } }
                    public static string folder { get { return @"Ellemex 2024\Ellemex Express"; } }
                }

                /// <summary>
                /// The name "SelleVan" and subkey "Ellemex Vision" have the same split as in the
                /// other lines. The id here is 298.
                /// </summary>
                public static class APPLICATION_id298
                {
                    public static string id { get { return @"298"; } }
                    public static string name { get { return @"SelleVan"; } }
                    public static string subkey { get { return @"Ellemex 2024\Ellemex Vision"; } }
                    public static string folder { get { return @"Ellemex 2024\Ellemex Vision"; } }
                }

                /// <summary>
                /// BurnRights is id 297. Its subkey resolves to "Software\Ellemex\Ellemex
                /// 2024\Ellemex BurnRights".
                /// </summary>
                public static class APPLICATION_id297
                {
                    public static string id { get { return @"297"; } }
                    public static string name { get { return @"EllemexBurnRights"; } }
                    public static string subkey { get { return @"Ellemex 2024\Ellemex BurnRights"; } }
                    /// <summary>
                    /// The BurnRights folder adds "Ellemex Toolkit" that the subkey lacks, the same
                    /// split as in the 2025 and 2026 lines.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2024\Ellemex Toolkit\Ellemex BurnRights"; } }
                }

                /// <summary>
                /// The Launcher has the same values as in 2025 and 2026.
                /// </summary>
                public static class APPLICATION_id213
                {
                    public static string id { get { return @"213"; } }
                    public static string name { get { return @"EllemexLauncher"; } }
                    public static string subkey { get { return @"Ellemex Launcher"; } }
                    public static string folder { get { return @"Ellemex Launcher"; } }
                }

                public static class APPLICATION_id301
                {
                    public static string id { get { return @"301"; } }
                    public static string name { get { return @"EllemexRescueAgent"; } }
                    /// <summary>
                    /// RescueAgent is nested under "Ellemex Toolkit" in both values.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 2024\Ellemex Toolkit\Ellemex RescueAgent"; } }
                    /// <summary>
                    /// The folder equals the subkey, three segments deep under "Ellemex 2024".
                    /// </summary>
                    public static string folder { get { return @"Ellemex 2024\Ellemex Toolkit\Ellemex RescueAgent"; } }
                }

                /// <summary>
                /// Recode is id 299 under the 2024 year folder.
                /// </summary>
                public static class APPLICATION_id299
                {
                    public static string id { get { return @"299"; } }
                    public static string name { get { return @"EllemexRecode"; } }
                    public static string subkey { get { return @"Ellemex 2024\Ellemex Recode"; } }
                    public static string folder { get { return @"Ellemex 2024\Ellemex Recode"; } }
                }

                /// <summary>
                /// The affiliate entry is identical to the 2025 and 2026 entries.
                /// </summary>
                public static class APPLICATION_id176
                {
                    public static string id { get { return @"176"; } }
                    public static string name { get { return @"StashimiStubInstaller"; } }
                    public static string subkey { get { return @"Affiliate\stashimi"; } }
                    public static string folder { get { return @"Affiliate\stashimi"; } }
                }

                /// <summary>
                /// MediaHome is id 302, and its key resolves to "Software\Ellemex\Ellemex
                /// 2024\Ellemex MediaHome".
                /// </summary>
                public static class APPLICATION_id302
                {
                    public static string id { get { return @"302"; } }
                    public static string name { get { return @"EllemexMediaHome"; } }
                    public static string subkey { get { return @"Ellemex 2024\Ellemex MediaHome"; } }
                    public static string folder { get { return @"Ellemex 2024\Ellemex MediaHome"; } }
                }
                #endregion
            }
        }
    }
    #endregion
}
