/*
 * Supplies fixed lookup data for a set of applications, grouped by generation and then by product
 * line. Each nested static class returns string ids, display names, registry subkeys and folder
 * paths. Every value is a static read-only property whose getter returns a string literal, so
 * there is no mutable state, no setup step and no required order of calls. A caller reaches a
 * value through its nesting path (generation class, then product line class, then application
 * class) and joins the relative subkey or folder onto a root taken from the REGISTRY_* or FOLDERS
 * classes. None of the paths starts or ends with a backslash, so the joining code must supply the
 * separator between parts.
 */
namespace Ellemex.Framework.Toolkit.CommonLocationsData {

    /// <summary>
    /// Provides convenient access to Ellemex toolkit configuration information.
    /// </summary>
    internal static partial class ELLEMEX
    {
        #region GENERATION 2026

        public static partial class GENERATION_id2026
        {
            #region PRODUCT_LINE "Ellemex2026Suite"

            public static partial class PRODUCT_LINE_Ellemex2026Suite
            {
                #region APPLICATION "SelleVan"

                /// <summary>
                /// Each APPLICATION_idN class has the same four properties, and the number in its
                /// class name equals its id literal, 336 here. Nothing links the two at compile
                /// time, so editing one means editing the other. The name "SelleVan" shares no text
                /// with the path segment "Ellemex Vision", so code must read subkey and folder
                /// rather than build a path from name.
                /// </summary>
                public static class APPLICATION_id336 //"SelleVan"
                {
                    /// <summary>
                    /// id is returned as a string, so comparisons are textual. "336" matches only
                    /// "336"; a value such as "0336" or " 336" will not match unless the caller
                    /// normalizes it first.
                    /// </summary>
                    public static string id { get { return "336"; } }
                    public static string name { get { return "SelleVan"; } }
                    /// <summary>
                    /// The regular literal doubles each backslash, so at run time the value holds
                    /// one: "Ellemex 2026\Ellemex Vision". That is two segments below whatever root
                    /// it is appended to. Joined to "Software\Ellemex" with a separator, it gives
                    /// "Software\Ellemex\Ellemex 2026\Ellemex Vision".
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2026\\Ellemex Vision"; } }
                    /// <summary>
                    /// folder returns the same text as subkey for this entry. The two are still
                    /// separate properties because other entries, such as BurnRights and
                    /// AIPhotoTagger, give different values. File-system code should therefore read
                    /// folder and not reuse subkey.
                    /// </summary>
                    public static string folder { get { return "Ellemex 2026\\Ellemex Vision"; } }
                }

                #endregion
                #region APPLICATION "EllemexBurnRights"

                /// <summary>
                /// In this generation BurnRights has id 335, while its counterparts in
                /// GENERATION_id2025 and GENERATION_id2024 are 313 and 297. Entries whose paths
                /// start with a generation segment get a different id in each generation.
                /// </summary>
                public static class APPLICATION_id335 //"EllemexBurnRights"
                {
                    public static string id { get { return "335"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return "Ellemex 2026\\Ellemex BurnRights"; } }
                    /// <summary>
                    /// folder has three segments ("Ellemex 2026", "Ellemex Toolkit", "Ellemex
                    /// BurnRights") while subkey has two. Removing the generation segment from each
                    /// leaves different remainders, so neither value can be rebuilt from the other.
                    /// </summary>
                    public static string folder { get { return "Ellemex 2026\\Ellemex Toolkit\\Ellemex BurnRights"; } }
                }

                #endregion
                #region APPLICATION "EllemexLauncher"

                /// <summary>
                /// The class name APPLICATION_id213 appears under all three generations. Each is a
                /// distinct nested type, so a reference must name the enclosing generation and
                /// product line to choose one, even though all of them return the same four values.
                /// </summary>
                public static class APPLICATION_id213 //"EllemexLauncher"
                {
                    public static string id { get { return "213"; } }
                    public static string name { get { return "EllemexLauncher"; } }
                    /// <summary>
                    /// Neither path has a generation segment. Like every such entry here, it keeps
                    /// the same id in each generation where it appears. Joined to
                    /// "Software\Ellemex", this subkey yields "Software\Ellemex\Ellemex Launcher"
                    /// whichever generation class is used.
                    /// </summary>
                    public static string subkey { get { return "Ellemex Launcher"; } }
                    public static string folder { get { return "Ellemex Launcher"; } }
                }

                #endregion
                #region APPLICATION "EllemexRescueAgent"

                /// <summary>
                /// RescueAgent nests under "Ellemex Toolkit" in both subkey and folder, three
                /// segments each. Registry and file lookups therefore land at matching relative
                /// paths, unlike BurnRights, where only folder has that level.
                /// </summary>
                public static class APPLICATION_id339 //"EllemexRescueAgent"
                {
                    public static string id { get { return "339"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    public static string subkey { get { return "Ellemex 2026\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                    public static string folder { get { return "Ellemex 2026\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                }

                #endregion
                #region APPLICATION "EllemexRecode"

                /// <summary>
                /// Recode follows the common pattern: id 337 in this generation, 315 and 299 in the
                /// earlier ones, with subkey and folder both written as the generation name
                /// followed by the product segment.
                /// </summary>
                public static class APPLICATION_id337 //"EllemexRecode"
                {
                    public static string id { get { return "337"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return "Ellemex 2026\\Ellemex Recode"; } }
                    public static string folder { get { return "Ellemex 2026\\Ellemex Recode"; } }
                }

                #endregion
                #region APPLICATION "IxsavelStubInstaller"

                /// <summary>
                /// id 176 and both paths repeat unchanged in all three generations. The paths sit
                /// under "Affiliate" rather than under a generation or product segment, giving
                /// "Software\Ellemex\Affiliate\ixsavel" when joined to the application registry
                /// root.
                /// </summary>
                public static class APPLICATION_id176 //"IxsavelStubInstaller"
                {
                    public static string id { get { return "176"; } }
                    public static string name { get { return "IxsavelStubInstaller"; } }
                    /// <summary>
                    /// The path segment is lowercase "ixsavel" while name starts with a capital.
                    /// .NET string equality and dictionaries with the default comparer are
                    /// case-sensitive, so code that compares the two must use a case-insensitive
                    /// comparison such as StringComparison.OrdinalIgnoreCase.
                    /// </summary>
                    public static string subkey { get { return "Affiliate\\ixsavel"; } }
                    public static string folder { get { return "Affiliate\\ixsavel"; } }
                }

                #endregion
                #region APPLICATION "EllemexMediaHome"

                /// <summary>
                /// MediaHome is 340 here, 318 in 2025 and 302 in 2024. The steps differ (22, then
                /// 16), so an id for one generation cannot be computed from another; it has to be
                /// read from that generation's class.
                /// </summary>
                public static class APPLICATION_id340 //"EllemexMediaHome"
                {
                    public static string id { get { return "340"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return "Ellemex 2026\\Ellemex MediaHome"; } }
                    public static string folder { get { return "Ellemex 2026\\Ellemex MediaHome"; } }
                }

                #endregion
                #region APPLICATION "EllemexBackItUp"

                /// <summary>
                /// BackItUp is declared before DuplicateManager even though its id, 342, is higher
                /// than 341. Declaration order does not follow ids, so code that walks these
                /// classes must not assume ascending ids.
                /// </summary>
                public static class APPLICATION_id342 //"EllemexBackItUp"
                {
                    public static string id { get { return "342"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return "Ellemex 2026\\Ellemex BackItUp"; } }
                    public static string folder { get { return "Ellemex 2026\\Ellemex BackItUp"; } }
                }

                #endregion
                #region APPLICATION "EllemexDuplicateManager"

                /// <summary>
                /// id 341 is one below BackItUp's 342, mirroring the pairs 319/320 in 2025 and
                /// 303/304 in 2024. The gap is a fact of the literals only; no code derives one id
                /// from the other.
                /// </summary>
                public static class APPLICATION_id341 //"EllemexDuplicateManager"
                {
                    public static string id { get { return "341"; } }
                    public static string name { get { return "EllemexDuplicateManager"; } }
                    public static string subkey { get { return "Ellemex 2026\\Ellemex DuplicateManager"; } }
                    public static string folder { get { return "Ellemex 2026\\Ellemex DuplicateManager"; } }
                }

                #endregion
                #region APPLICATION "EllemexAIPhotoTagger"

                public static class APPLICATION_id343 //"EllemexAIPhotoTagger"
                {
                    /// <summary>
                    /// id 343 belongs to this generation only; the same product is 321 under
                    /// GENERATION_id2025 and 305 under GENERATION_id2024.
                    /// </summary>
                    public static string id { get { return "343"; } }
                    public static string name { get { return "EllemexAIPhotoTagger"; } }
                    /// <summary>
                    /// The subkey segment "Ellemex AI Photo Tagger" contains spaces, which are
                    /// legal in registry key names and Windows folder names. The value needs no
                    /// quoting itself, though any command line built from it would.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2026\\Ellemex AI Photo Tagger"; } }
                    /// <summary>
                    /// folder "Ellemex 2026\BraveRex" differs from the subkey's last segment.
                    /// </summary>
                    public static string folder { get { return "Ellemex 2026\\BraveRex"; } }
                }

                #endregion
                #region APPLICATION "NorveBex"

                /// <summary>
                /// name "NorveBex" has nothing in common with its path segment "Ellemex USBxCOPY",
                /// so searching paths by name finds nothing. The id is 344 here, 322 and 306 in the
                /// earlier generations.
                /// </summary>
                public static class APPLICATION_id344 //"NorveBex"
                {
                    public static string id { get { return "344"; } }
                    public static string name { get { return "NorveBex"; } }
                    public static string subkey { get { return "Ellemex 2026\\Ellemex USBxCOPY"; } }
                    public static string folder { get { return "Ellemex 2026\\Ellemex USBxCOPY"; } }
                }

                #endregion
                #region APPLICATION "Ellemex PhotoSnap"

                /// <summary>
                /// name "Ellemex PhotoSnap" contains a space, while many other names here are
                /// single tokens such as "EllemexRecode". Code that uses name as an identifier or
                /// splits it on spaces must allow for this.
                /// </summary>
                public static class APPLICATION_id345 //"Ellemex PhotoSnap"
                {
                    public static string id { get { return "345"; } }
                    public static string name { get { return "Ellemex PhotoSnap"; } }
                    public static string subkey { get { return "Ellemex 2026\\Ellemex PhotoSnap"; } }
                    public static string folder { get { return "Ellemex 2026\\Ellemex PhotoSnap"; } }
                }

                #endregion
                #region APPLICATION "DriveSpan"

                /// <summary>
                /// name, subkey and folder are the same single word with no generation segment, so
                /// this entry keeps id 225 and identical paths in every generation that lists it.
                /// </summary>
                public static class APPLICATION_id225 //"DriveSpan"
                {
                    public static string id { get { return "225"; } }
                    public static string name { get { return "DriveSpan"; } }
                    public static string subkey { get { return "DriveSpan"; } }
                    public static string folder { get { return "DriveSpan"; } }
                }

                #endregion
                #region APPLICATION "Ellemex KnowHow PLUS"

                /// <summary>
                /// All three strings are identical and contain spaces, yet each is a single path
                /// segment because there is no backslash. id 226 is shared with the earlier
                /// generations.
                /// </summary>
                public static class APPLICATION_id226 //"Ellemex KnowHow PLUS"
                {
                    public static string id { get { return "226"; } }
                    public static string name { get { return "Ellemex KnowHow PLUS"; } }
                    public static string subkey { get { return "Ellemex KnowHow PLUS"; } }
                    public static string folder { get { return "Ellemex KnowHow PLUS"; } }
                }

                #endregion
                #region APPLICATION "Ellemex DVD Player"

                /// <summary>
                /// DVD Player is 346 here, 325 in 2025 and 309 in 2024. Its paths carry the
                /// generation segment, so each generation resolves to its own key and folder.
                /// </summary>
                public static class APPLICATION_id346 //"Ellemex DVD Player"
                {
                    public static string id { get { return "346"; } }
                    public static string name { get { return "Ellemex DVD Player"; } }
                    public static string subkey { get { return "Ellemex 2026\\Ellemex DVD Player"; } }
                    public static string folder { get { return "Ellemex 2026\\Ellemex DVD Player"; } }
                }

                #endregion
                #region APPLICATION "Ellemex Motion Tracker"

                /// <summary>
                /// Motion Tracker is 347 here and 327 in 2025. As with the other
                /// generation-prefixed entries, the two generations use separate registry keys and
                /// folders.
                /// </summary>
                public static class APPLICATION_id347 //"Ellemex Motion Tracker"
                {
                    public static string id { get { return "347"; } }
                    public static string name { get { return "Ellemex Motion Tracker"; } }
                    public static string subkey { get { return "Ellemex 2026\\Ellemex Motion Tracker"; } }
                    public static string folder { get { return "Ellemex 2026\\Ellemex Motion Tracker"; } }
                }

                #endregion
                #region APPLICATION "Ellemex Screen Recorder"

                /// <summary>
                /// This entry has no generation segment and reuses id 330 from GENERATION_id2025,
                /// so unlike Motion Tracker or DVD Player it keeps one id and one path across those
                /// generations. Its id falls among generation-specific ids such as 329, so the size
                /// of an id says nothing about whether an entry is generation-specific.
                /// </summary>
                public static class APPLICATION_id330 //"Ellemex Screen Recorder"
                {
                    public static string id { get { return "330"; } }
                    public static string name { get { return "Ellemex Screen Recorder"; } }
                    public static string subkey { get { return "Ellemex Screen Recorder"; } }
                    public static string folder { get { return "Ellemex Screen Recorder"; } }
                }

                #endregion
                #region APPLICATION "Ellemex AI Video Upscaler"

                /// <summary>
                /// id 348 here and 329 in 2025, so within 2025 this entry sits one below the shared
                /// Screen Recorder id 330. The ids are separate literals with no arithmetic between
                /// them.
                /// </summary>
                public static class APPLICATION_id348 //"Ellemex AI Video Upscaler"
                {
                    public static string id { get { return "348"; } }
                    public static string name { get { return "Ellemex AI Video Upscaler"; } }
                    public static string subkey { get { return "Ellemex 2026\\Ellemex AI Video Upscaler"; } }
                    public static string folder { get { return "Ellemex 2026\\Ellemex AI Video Upscaler"; } }
                }

                #endregion

            }

            #endregion

        }

        #endregion

        #region GENERATION 2025

        /// <summary>
        /// Unlike the 2026 class, this generation class exposes its own id and name beside its
        /// product line. name "Ellemex 2025" is the same text as the first segment of its
        /// generation-specific subkeys and folders, but each literal is written out separately, so
        /// renaming the generation means editing every one of them.
        /// </summary>
        public static class GENERATION_id2025
        {
            /// <summary>
            /// The generation id is the year as text, "2025". It is separate from the product line
            /// id "1040"; both are strings, and neither is derived from the other.
            /// </summary>
            public static string id { get { return "2025"; } }
            public static string name { get { return "Ellemex 2025"; } }

            #region PRODUCT_LINE "Ellemex2025Suite"

            /// <summary>
            /// Holds the line-wide id and name, the folder and registry roots, and one APPLICATION
            /// class per entry. The roots and the application paths are meant to be joined by the
            /// caller.
            /// </summary>
            public static class PRODUCT_LINE_Ellemex2025Suite
            {
                /// <summary>
                /// The value is "1040" here and "1039" for the 2024 line. These are plain literals,
                /// so a caller needing another generation's value must read that generation's
                /// class.
                /// </summary>
                public static string id { get { return "1040"; } }
                /// <summary>
                /// This name appears verbatim as the fourth segment of
                /// REGISTRY_SHARED_FOR_APPLICATIONS below. The two literals are independent, so
                /// changing one does not change the other.
                /// </summary>
                public static string name { get { return "Ellemex2025Suite"; } }

                #region FOLDERS

                /// <summary>
                /// FOLDERS values are relative names. ALLUSERS and CURRENTUSER are both "Ellemex",
                /// so the only difference between the machine-wide and per-user locations is the
                /// base folder the caller joins them to, as the trailing comments list.
                /// </summary>
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return "Ellemex"; } } //%CommonAppData%\Ellemex //%AllUsersProfile%\Application Data\Ellemex
                    public static string CURRENTUSER { get { return "Ellemex"; } } //%LocalAppData%\Ellemex //%UserProfile%\AppData\Local\Ellemex //%UserProfile%\Local Settings\Application Data\Ellemex //%UserProfile%\Application Data\Ellemex

                    /// <summary>
                    /// SHARED_FOR_ALL is ALLUSERS plus "\Shared" and carries no generation segment.
                    /// The 2024 FOLDERS class returns exactly the same value, so both generations
                    /// point at one shared folder.
                    /// </summary>
                    public static string SHARED_FOR_ALL { get { return "Ellemex\\Shared"; } } //"%CommonAppData%\Ellemex\Shared" => "%AllUsersProfile%\Application Data\Ellemex\Shared" //"%LocalAppData%\Ellemex\Shared" => "%UserProfile%\AppData\Local\Ellemex\Shared"  OR  "%UserProfile%\Application Data\Ellemex\Shared" OR  "%UserProfile%\Local Settings\Application Data\Ellemex\Shared"
                    /// <summary>
                    /// SHARED_FOR_GENERATION places the generation name between the root and
                    /// "Shared". Under a base folder B it becomes B\Ellemex\Ellemex 2025\Shared,
                    /// one level deeper than SHARED_FOR_ALL.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return "Ellemex\\Ellemex 2025\\Shared"; } } //"%CommonAppData%\Ellemex\Ellemex 2025\Shared" //"%LocalAppData%\Ellemex\Ellemex 2025\Shared"
                }

                #endregion
                #region REGISTRY

                /// <summary>
                /// The REGISTRY_* classes give a key path without any hive. HKLM and HKCU return
                /// identical text here; the property chosen only tells the caller which hive to
                /// open the path under.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    /// <summary>
                    /// The verbatim @ literal holds single backslashes, the same run-time text that
                    /// a regular literal spells "Software\\Ellemex\\Shared". The mix of both
                    /// literal styles in these classes yields the same separator.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Shared"; } } //"HKLM\\Software\\Ellemex\\Shared"
                    public static string HKCU { get { return @"Software\Ellemex\Shared"; } } //"HKCU\\Software\\Ellemex\\Shared"
                }

                /// <summary>
                /// Scoped to one generation: "Software\Ellemex\Ellemex 2025\Shared" sits one level
                /// below REGISTRY_SHARED_FOR_ALL.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    /// <summary>
                    /// Although the class name says LINES, the path holds only the generation
                    /// segment and no product line segment. The product line first appears one
                    /// class further down, in REGISTRY_SHARED_FOR_APPLICATIONS.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2025\Shared"; } } //"HKLM\\Software\\Ellemex\\Ellemex 2025\\Shared"
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2025\Shared"; } } //"HKCU\\Software\\Ellemex\\Ellemex 2025\\Shared"
                }

                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    /// <summary>
                    /// The path has five segments: Software, Ellemex, "Ellemex 2025",
                    /// "Ellemex2025Suite" and Shared. The third matches the generation name and the
                    /// fourth the product line name, each repeated as its own literal.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2025\Ellemex2025Suite\Shared"; } } //"HKLM\\Software\\Ellemex\\Ellemex 2025\\Ellemex2025Suite\\Shared"
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2025\Ellemex2025Suite\Shared"; } } //"HKCU\\Software\\Ellemex\\Ellemex 2025\\Ellemex2025Suite\\Shared"
                }

                public static class REGISTRY_INSTALLATION
                {
                    /// <summary>
                    /// Installation is a sibling of the generation's Shared key under
                    /// "Software\Ellemex\Ellemex 2025". The value omits Wow6432Node; which node a
                    /// 32-bit process reaches on 64-bit Windows depends on the RegistryView it
                    /// opens, not on this string.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2025\Installation"; } } //WOW64: "HKLM\\Software\\Wow6432Node\\Ellemex\\Ellemex 2025\\Installation"
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2025\Installation"; } } //WOW64: "HKCU\\Software\\Wow6432Node\\Ellemex\\Ellemex 2025\\Installation"
                }

                /// <summary>
                /// Root under which each application's subkey value is appended, e.g.
                /// "Software\Ellemex" + "\" + "Ellemex 2025\Ellemex Express".
                /// </summary>
                public static class REGISTRY_APPLICATIONS
                {
                    /// <summary>
                    /// For an entry without a generation segment, "Software\Ellemex" joined to
                    /// "Ellemex ControlCenter" gives "Software\Ellemex\Ellemex ControlCenter". That
                    /// is one level shallower than generation-specific entries.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex"; } } //WOW64: "HKLM\\Software\\Wow6432Node\\Ellemex"
                    public static string HKCU { get { return @"Software\Ellemex"; } } //WOW64: "HKCU\\Software\\Wow6432Node\\Ellemex"
                    //HKLM/HKCU: HKEY_XYZ\Software\Wow6432Node\Ellemex\Application\
                    //HKLM/HKCU: HKEY_XYZ\Software\Ellemex\Application\
                    //HKCU:      HKEY_CURRENT_USER\Software\Ellemex\Application\
                    //HKLM:      HKEY_LOCAL_MACHINE\Software\Ellemex\Application\
                }

                #endregion

                #region APPLICATION "EllemexControlCenter"

                /// <summary>
                /// ids vary in length, so sorting them as strings misorders them: ordinal
                /// comparison puts "310" before "63" because '3' sorts before '6'. Parse with
                /// int.Parse before any numeric ordering. This entry's id and paths repeat
                /// unchanged in the 2024 line.
                /// </summary>
                public static class APPLICATION_id63 //"EllemexControlCenter"
                {
                    public static string id { get { return "63"; } }
                    public static string name { get { return "EllemexControlCenter"; } }
                    public static string subkey { get { return "Ellemex ControlCenter"; } }
                    public static string folder { get { return "Ellemex ControlCenter"; } }
                }

                #endregion
                #region APPLICATION "EllemexBlurayPlayer"

                /// <summary>
                /// name "EllemexBlurayPlayer" drops the hyphen and spaces found in the path segment
                /// "Ellemex Blu-ray Player". It is another case where the path must be read from
                /// subkey or folder, not formed from name.
                /// </summary>
                public static class APPLICATION_id99 //"EllemexBlurayPlayer"
                {
                    public static string id { get { return "99"; } }
                    public static string name { get { return "EllemexBlurayPlayer"; } }
                    public static string subkey { get { return "Ellemex Blu-ray Player"; } }
                    public static string folder { get { return "Ellemex Blu-ray Player"; } }
                }

                #endregion
                #region APPLICATION "EllemexCoverDesigner"

                /// <summary>
                /// CoverDesigner has no generation segment, so id 128 and its paths are identical
                /// to the 2024 entry of the same class name.
                /// </summary>
                public static class APPLICATION_id128 //"EllemexCoverDesigner"
                {
                    public static string id { get { return "128"; } }
                    public static string name { get { return "EllemexCoverDesigner"; } }
                    public static string subkey { get { return "Ellemex CoverDesigner"; } }
                    public static string folder { get { return "Ellemex CoverDesigner"; } }
                }

                #endregion
                #region APPLICATION "EllemexDisc2Device"

                /// <summary>
                /// Disc2Device keeps id 155 and the single-segment path "Ellemex Disc2Device" in
                /// both 2025 and 2024, so both resolve to one key under the application root.
                /// </summary>
                public static class APPLICATION_id155 //"EllemexDisc2Device"
                {
                    public static string id { get { return "155"; } }
                    public static string name { get { return "EllemexDisc2Device"; } }
                    public static string subkey { get { return "Ellemex Disc2Device"; } }
                    public static string folder { get { return "Ellemex Disc2Device"; } }
                }

                #endregion
                #region APPLICATION "EllemexInfo"

                /// <summary>
                /// Info keeps id 157 and identical one-segment paths in 2025 and 2024, like the
                /// other entries without a generation prefix.
                /// </summary>
                public static class APPLICATION_id157 //"EllemexInfo"
                {
                    public static string id { get { return "157"; } }
                    public static string name { get { return "EllemexInfo"; } }
                    public static string subkey { get { return "Ellemex Info"; } }
                    public static string folder { get { return "Ellemex Info"; } }
                }

                #endregion
                #region APPLICATION "EllemexBurningROM"

                /// <summary>
                /// subkey and folder start with "Ellemex 2025", so this application lives under the
                /// generation folder and has a per-year id.
                /// </summary>
                public static class APPLICATION_id310 //"EllemexBurningROM"
                {
                    public static string id { get { return "310"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    /// <summary>
                    /// subkey and folder are identical two-segment paths; this entry's 2024
                    /// counterpart, id 294, differs only in the year segment.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2025\\Ellemex Burning ROM"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex Burning ROM"; } }
                }

                #endregion
                #region APPLICATION "EllemexExpress"

                public static class APPLICATION_id311 //"EllemexExpress"
                {
                    /// <summary>
                    /// Express follows BurningROM directly in id: 310/311 here and 294/295 in 2024.
                    /// The pairs are consecutive in both generations but written as separate
                    /// literals.
                    /// </summary>
                    public static string id { get { return "311"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex Express"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex Express"; } }
                }

                #endregion
                #region APPLICATION "SelleVan"

                public static class APPLICATION_id314 //"SelleVan"
                {
                    /// <summary>
                    /// SelleVan is 314 here, 298 in 2024 and 336 in 2026. In all three the path
                    /// segment is "Ellemex Vision", not the name.
                    /// </summary>
                    public static string id { get { return "314"; } }
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex Vision"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex Vision"; } }
                }

                #endregion
                #region APPLICATION "EllemexBurnRights"

                /// <summary>
                /// folder adds an "Ellemex Toolkit" level that subkey lacks; registry and file
                /// lookups must use their own property and not derive one from the other.
                /// </summary>
                public static class APPLICATION_id313 //"EllemexBurnRights"
                {
                    public static string id { get { return "313"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex BurnRights"; } }
                    /// <summary>
                    /// If joined under FOLDERS.ALLUSERS, folder gives "Ellemex\Ellemex 2025\Ellemex
                    /// Toolkit\Ellemex BurnRights". The subkey under REGISTRY_APPLICATIONS.HKLM
                    /// gives "Software\Ellemex\Ellemex 2025\Ellemex BurnRights", so the two end at
                    /// different depths.
                    /// </summary>
                    public static string folder { get { return "Ellemex 2025\\Ellemex Toolkit\\Ellemex BurnRights"; } }
                }

                #endregion
                #region APPLICATION "EllemexLauncher"

                public static class APPLICATION_id213 //"EllemexLauncher"
                {
                    /// <summary>
                    /// All four values match the 2026 and 2024 APPLICATION_id213 classes character
                    /// for character.
                    /// </summary>
                    public static string id { get { return "213"; } }
                    public static string name { get { return "EllemexLauncher"; } }
                    public static string subkey { get { return "Ellemex Launcher"; } }
                    public static string folder { get { return "Ellemex Launcher"; } }
                }

                #endregion
                #region APPLICATION "EllemexRescueAgent"

                /// <summary>
                /// Unlike BurnRights, both subkey and folder include the "Ellemex Toolkit" level.
                /// </summary>
                public static class APPLICATION_id317 //"EllemexRescueAgent"
                {
                    public static string id { get { return "317"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    /// <summary>
                    /// Three segments, generation then "Ellemex Toolkit" then product. id 317 sits
                    /// between 301 in 2024 and 339 in 2026.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2025\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                }

                #endregion
                #region APPLICATION "EllemexRecode"

                public static class APPLICATION_id315 //"EllemexRecode"
                {
                    /// <summary>
                    /// id 315 here; Recode's path has two segments, the same as most
                    /// generation-specific entries.
                    /// </summary>
                    public static string id { get { return "315"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex Recode"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex Recode"; } }
                }

                #endregion
                #region APPLICATION "IxsavelStubInstaller"

                public static class APPLICATION_id176 //"IxsavelStubInstaller"
                {
                    /// <summary>
                    /// Same id 176 and "Affiliate\ixsavel" paths as in the other two generations;
                    /// only the enclosing class differs.
                    /// </summary>
                    public static string id { get { return "176"; } }
                    public static string name { get { return "IxsavelStubInstaller"; } }
                    public static string subkey { get { return "Affiliate\\ixsavel"; } }
                    public static string folder { get { return "Affiliate\\ixsavel"; } }
                }

                #endregion
                #region APPLICATION "EllemexMediaHome"

                public static class APPLICATION_id318 //"EllemexMediaHome"
                {
                    /// <summary>
                    /// MediaHome id 318 with a two-segment path under the 2025 generation segment.
                    /// </summary>
                    public static string id { get { return "318"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex MediaHome"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex MediaHome"; } }
                }

                #endregion
                #region APPLICATION "EllemexBackItUp"

                public static class APPLICATION_id320 //"EllemexBackItUp"
                {
                    /// <summary>
                    /// BackItUp is 320 here, one above DuplicateManager's 319, though it is
                    /// declared first.
                    /// </summary>
                    public static string id { get { return "320"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex BackItUp"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex BackItUp"; } }
                }

                #endregion
                #region APPLICATION "EllemexDuplicateManager"

                public static class APPLICATION_id319 //"EllemexDuplicateManager"
                {
                    /// <summary>
                    /// id 319 with subkey and folder identical; both carry the 2025 generation
                    /// segment.
                    /// </summary>
                    public static string id { get { return "319"; } }
                    public static string name { get { return "EllemexDuplicateManager"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex DuplicateManager"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex DuplicateManager"; } }
                }

                #endregion
                #region APPLICATION "EllemexAIPhotoTagger"

                /// <summary>
                /// folder "BraveRex" differs from the subkey's last segment "Ellemex AI Photo
                /// Tagger"; the two cannot be built from one another.
                /// </summary>
                public static class APPLICATION_id321 //"EllemexAIPhotoTagger"
                {
                    public static string id { get { return "321"; } }
                    public static string name { get { return "EllemexAIPhotoTagger"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex AI Photo Tagger"; } }
                    /// <summary>
                    /// If joined under FOLDERS.ALLUSERS, folder gives "Ellemex\Ellemex
                    /// 2025\BraveRex", while the registry side ends in "Ellemex AI Photo Tagger".
                    /// </summary>
                    public static string folder { get { return "Ellemex 2025\\BraveRex"; } }
                }

                #endregion
                #region APPLICATION "NorveBex"

                public static class APPLICATION_id322 //"NorveBex"
                {
                    /// <summary>
                    /// NorveBex is id 322 here; as in every generation, its paths end in "Ellemex
                    /// USBxCOPY".
                    /// </summary>
                    public static string id { get { return "322"; } }
                    public static string name { get { return "NorveBex"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex USBxCOPY"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex USBxCOPY"; } }
                }

                #endregion
                #region APPLICATION "Ellemex AI Image Upscaler"

                public static class APPLICATION_id323 //"Ellemex AI Image Upscaler"
                {
                    /// <summary>
                    /// AI Image Upscaler is id 323 here and 307 in the 2024 line; name, subkey
                    /// segment and folder segment are the same spaced text.
                    /// </summary>
                    public static string id { get { return "323"; } }
                    public static string name { get { return "Ellemex AI Image Upscaler"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex AI Image Upscaler"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex AI Image Upscaler"; } }
                }

                #endregion
                #region APPLICATION "Ellemex PhotoSnap"

                public static class APPLICATION_id324 //"Ellemex PhotoSnap"
                {
                    /// <summary>
                    /// PhotoSnap id 324; the name contains a space, and the path segment matches it
                    /// exactly.
                    /// </summary>
                    public static string id { get { return "324"; } }
                    public static string name { get { return "Ellemex PhotoSnap"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex PhotoSnap"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex PhotoSnap"; } }
                }

                #endregion
                #region APPLICATION "DriveSpan"

                /// <summary>
                /// Not prefixed by any Ellemex or generation name, so the path resolves to
                /// "DriveSpan" directly under the application root.
                /// </summary>
                public static class APPLICATION_id225 //"DriveSpan"
                {
                    public static string id { get { return "225"; } }
                    public static string name { get { return "DriveSpan"; } }
                    /// <summary>
                    /// The single word "DriveSpan" serves as name, subkey and folder, and id 225 is
                    /// the same in every generation.
                    /// </summary>
                    public static string subkey { get { return "DriveSpan"; } }
                    public static string folder { get { return "DriveSpan"; } }
                }

                #endregion
                #region APPLICATION "Ellemex KnowHow PLUS"

                public static class APPLICATION_id226 //"Ellemex KnowHow PLUS"
                {
                    /// <summary>
                    /// id 226 and the spaced single-segment path are unchanged from the other
                    /// generations.
                    /// </summary>
                    public static string id { get { return "226"; } }
                    public static string name { get { return "Ellemex KnowHow PLUS"; } }
                    public static string subkey { get { return "Ellemex KnowHow PLUS"; } }
                    public static string folder { get { return "Ellemex KnowHow PLUS"; } }
                }

                #endregion
                #region APPLICATION "Ellemex DVD Player"

                public static class APPLICATION_id325 //"Ellemex DVD Player"
                {
                    /// <summary>
                    /// DVD Player id 325, with the 2025 generation segment in both paths.
                    /// </summary>
                    public static string id { get { return "325"; } }
                    public static string name { get { return "Ellemex DVD Player"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex DVD Player"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex DVD Player"; } }
                }

                #endregion
                #region APPLICATION "Ellemex Motion Tracker"

                public static class APPLICATION_id327 //"Ellemex Motion Tracker"
                {
                    /// <summary>
                    /// Motion Tracker id 327 here; the 2026 entry uses 347 and a 2026 path segment.
                    /// </summary>
                    public static string id { get { return "327"; } }
                    public static string name { get { return "Ellemex Motion Tracker"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex Motion Tracker"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex Motion Tracker"; } }
                }

                #endregion
                #region APPLICATION "Ellemex Screen Recorder"

                public static class APPLICATION_id330 //"Ellemex Screen Recorder"
                {
                    /// <summary>
                    /// Identical to the 2026 APPLICATION_id330 in all four values, with no
                    /// generation segment in either path.
                    /// </summary>
                    public static string id { get { return "330"; } }
                    public static string name { get { return "Ellemex Screen Recorder"; } }
                    public static string subkey { get { return "Ellemex Screen Recorder"; } }
                    public static string folder { get { return "Ellemex Screen Recorder"; } }
                }

                #endregion
                #region APPLICATION "Ellemex AI Video Upscaler"

                public static class APPLICATION_id329 //"Ellemex AI Video Upscaler"
                {
                    /// <summary>
                    /// id 329 is one below Screen Recorder's 330, but this entry carries a
                    /// generation segment while that one does not.
                    /// </summary>
                    public static string id { get { return "329"; } }
                    public static string name { get { return "Ellemex AI Video Upscaler"; } }
                    public static string subkey { get { return "Ellemex 2025\\Ellemex AI Video Upscaler"; } }
                    public static string folder { get { return "Ellemex 2025\\Ellemex AI Video Upscaler"; } }
                }

                #endregion

            }

            #endregion

        }

        #endregion

        #region GENERATION 2024

        public static partial class GENERATION_id2024
        {
            /// <summary>
            /// Generation id and name repeat the year; name matches the "Ellemex 2024" segment used
            /// inside subkey and folder paths.
            /// </summary>
            public static string id { get { return "2024"; } }
            public static string name { get { return "Ellemex 2024"; } }

            #region PRODUCT_LINE "Ellemex2024Suite"

            public static partial class PRODUCT_LINE_Ellemex2024Suite
            {
                /// <summary>
                /// The 2024 product line id is "1039"; each generation's line id is its own
                /// literal.
                /// </summary>
                public static string id { get { return "1039"; } }
                /// <summary>
                /// This name matches the fourth segment of the 2024
                /// REGISTRY_SHARED_FOR_APPLICATIONS path, written there as a separate literal.
                /// </summary>
                public static string name { get { return "Ellemex2024Suite"; } }

                #region FOLDERS

                /// <summary>
                /// Apart from SHARED_FOR_GENERATION, every value here equals the matching 2025
                /// FOLDERS value.
                /// </summary>
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return "Ellemex"; } } //%CommonAppData%\Ellemex //%AllUsersProfile%\Application Data\Ellemex
                    public static string CURRENTUSER { get { return "Ellemex"; } } //%LocalAppData%\Ellemex //%UserProfile%\AppData\Local\Ellemex //%UserProfile%\Local Settings\Application Data\Ellemex //%UserProfile%\Application Data\Ellemex

                    public static string SHARED_FOR_ALL { get { return "Ellemex\\Shared"; } } //"%CommonAppData%\Ellemex\Shared" => "%AllUsersProfile%\Application Data\Ellemex\Shared" //"%LocalAppData%\Ellemex\Shared" => "%UserProfile%\AppData\Local\Ellemex\Shared"  OR  "%UserProfile%\Application Data\Ellemex\Shared" OR  "%UserProfile%\Local Settings\Application Data\Ellemex\Shared"
                    /// <summary>
                    /// Under a base folder B this is B\Ellemex\Ellemex 2024\Shared, a sibling of
                    /// the 2025 folder B\Ellemex\Ellemex 2025\Shared.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return "Ellemex\\Ellemex 2024\\Shared"; } } //"%CommonAppData%\Ellemex\Ellemex 2024\Shared" //"%LocalAppData%\Ellemex\Ellemex 2024\Shared"
                }

                #endregion
                #region REGISTRY

                /// <summary>
                /// Same text as the 2025 class, so code using either generation opens the same
                /// shared key.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM { get { return @"Software\Ellemex\Shared"; } } //"HKLM\\Software\\Ellemex\\Shared"
                    public static string HKCU { get { return @"Software\Ellemex\Shared"; } } //"HKCU\\Software\\Ellemex\\Shared"
                }

                public static class REGISTRY_SHARED_FOR_LINES
                {
                    /// <summary>
                    /// Generation-scoped shared key for 2024; it differs from the 2025 value only
                    /// in the year segment.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2024\Shared"; } } //"HKLM\\Software\\Ellemex\\Ellemex 2024\\Shared"
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2024\Shared"; } } //"HKCU\\Software\\Ellemex\\Ellemex 2024\\Shared"
                }

                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    /// <summary>
                    /// The path adds the product line segment "Ellemex2024Suite" below the
                    /// generation segment, five segments in all.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2024\Ellemex2024Suite\Shared"; } } //"HKLM\\Software\\Ellemex\\Ellemex 2024\\Ellemex2024Suite\\Shared"
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2024\Ellemex2024Suite\Shared"; } } //"HKCU\\Software\\Ellemex\\Ellemex 2024\\Ellemex2024Suite\\Shared"
                }

                public static class REGISTRY_INSTALLATION
                {
                    /// <summary>
                    /// Sibling of the 2024 Shared key; as in 2025, the value holds no Wow6432Node
                    /// segment, and the registry view opened decides that.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2024\Installation"; } } //WOW64: "HKLM\\Software\\Wow6432Node\\Ellemex\\Ellemex 2024\\Installation"
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2024\Installation"; } } //WOW64: "HKCU\\Software\\Wow6432Node\\Ellemex\\Ellemex 2024\\Installation"
                }

                public static class REGISTRY_APPLICATIONS
                {
                    /// <summary>
                    /// The root is unchanged from 2025, so an entry without a generation segment,
                    /// such as Launcher, resolves to the same key from either generation class.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex"; } } //WOW64: "HKLM\\Software\\Wow6432Node\\Ellemex"
                    public static string HKCU { get { return @"Software\Ellemex"; } } //WOW64: "HKCU\\Software\\Wow6432Node\\Ellemex"
                    //HKLM/HKCU: HKEY_XYZ\Software\Wow6432Node\Ellemex\Application\
                    //HKLM/HKCU: HKEY_XYZ\Software\Ellemex\Application\
                    //HKCU:      HKEY_CURRENT_USER\Software\Ellemex\Application\
                    //HKLM:      HKEY_LOCAL_MACHINE\Software\Ellemex\Application\
                }

                #endregion

                #region APPLICATION "EllemexControlCenter"

                public static class APPLICATION_id63 //"EllemexControlCenter"
                {
                    /// <summary>
                    /// id 63 and the "Ellemex ControlCenter" paths repeat the 2025 entry exactly.
                    /// </summary>
                    public static string id { get { return "63"; } }
                    public static string name { get { return "EllemexControlCenter"; } }
                    public static string subkey { get { return "Ellemex ControlCenter"; } }
                    public static string folder { get { return "Ellemex ControlCenter"; } }
                }

                #endregion
                #region APPLICATION "EllemexBlurayPlayer"

                public static class APPLICATION_id99 //"EllemexBlurayPlayer"
                {
                    /// <summary>
                    /// As in 2025, the name drops the hyphen that the path segment "Ellemex Blu-ray
                    /// Player" keeps.
                    /// </summary>
                    public static string id { get { return "99"; } }
                    public static string name { get { return "EllemexBlurayPlayer"; } }
                    public static string subkey { get { return "Ellemex Blu-ray Player"; } }
                    public static string folder { get { return "Ellemex Blu-ray Player"; } }
                }

                #endregion
                #region APPLICATION "EllemexCoverDesigner"

                public static class APPLICATION_id128 //"EllemexCoverDesigner"
                {
                    public static string id { get { return "128"; } }
                    public static string name { get { return "EllemexCoverDesigner"; } }
                    public static string subkey { get { return "Ellemex CoverDesigner"; } }
                    public static string folder { get { return "Ellemex CoverDesigner"; } }
                }

                #endregion
                #region APPLICATION "EllemexDisc2Device"

                public static class APPLICATION_id155 //"EllemexDisc2Device"
                {
                    public static string id { get { return "155"; } }
                    public static string name { get { return "EllemexDisc2Device"; } }
                    public static string subkey { get { return "Ellemex Disc2Device"; } }
                    public static string folder { get { return "Ellemex Disc2Device"; } }
                }

                #endregion
                #region APPLICATION "EllemexInfo"

                public static class APPLICATION_id157 //"EllemexInfo"
                {
                    public static string id { get { return "157"; } }
                    public static string name { get { return "EllemexInfo"; } }
                    public static string subkey { get { return "Ellemex Info"; } }
                    public static string folder { get { return "Ellemex Info"; } }
                }

                #endregion
                #region APPLICATION "EllemexBurningROM"

                public static class APPLICATION_id294 //"EllemexBurningROM"
                {
                    /// <summary>
                    /// BurningROM id 294; joined under the registry root it gives
                    /// "Software\Ellemex\Ellemex 2024\Ellemex Burning ROM".
                    /// </summary>
                    public static string id { get { return "294"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex Burning ROM"; } }
                    public static string folder { get { return "Ellemex 2024\\Ellemex Burning ROM"; } }
                }

                #endregion
                #region APPLICATION "EllemexExpress"

                public static class APPLICATION_id295 //"EllemexExpress"
                {
                    /// <summary>
                    /// Express id 295, one above BurningROM, matching the 310/311 pair in 2025.
                    /// </summary>
                    public static string id { get { return "295"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex Express"; } }
                    public static string folder { get { return "Ellemex 2024\\Ellemex Express"; } }
                }

                #endregion
                #region APPLICATION "SelleVan"

                public static class APPLICATION_id298 //"SelleVan"
                {
                    /// <summary>
                    /// SelleVan id 298; the path segment is "Ellemex Vision" as in later
                    /// generations.
                    /// </summary>
                    public static string id { get { return "298"; } }
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex Vision"; } }
                    public static string folder { get { return "Ellemex 2024\\Ellemex Vision"; } }
                }

                #endregion
                #region APPLICATION "EllemexBurnRights"

                /// <summary>
                /// folder includes "Ellemex Toolkit" while subkey does not, as in the later
                /// releases.
                /// </summary>
                public static class APPLICATION_id297 //"EllemexBurnRights"
                {
                    public static string id { get { return "297"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex BurnRights"; } }
                    /// <summary>
                    /// If joined under FOLDERS.ALLUSERS, folder gives "Ellemex\Ellemex 2024\Ellemex
                    /// Toolkit\Ellemex BurnRights", one segment deeper than the subkey under the
                    /// registry root.
                    /// </summary>
                    public static string folder { get { return "Ellemex 2024\\Ellemex Toolkit\\Ellemex BurnRights"; } }
                }

                #endregion
                #region APPLICATION "EllemexLauncher"

                public static class APPLICATION_id213 //"EllemexLauncher"
                {
                    /// <summary>
                    /// Same values as every other APPLICATION_id213 here.
                    /// </summary>
                    public static string id { get { return "213"; } }
                    public static string name { get { return "EllemexLauncher"; } }
                    public static string subkey { get { return "Ellemex Launcher"; } }
                    public static string folder { get { return "Ellemex Launcher"; } }
                }

                #endregion
                #region APPLICATION "EllemexRescueAgent"

                public static class APPLICATION_id301 //"EllemexRescueAgent"
                {
                    /// <summary>
                    /// RescueAgent id 301 with the "Ellemex Toolkit" level in both paths.
                    /// </summary>
                    public static string id { get { return "301"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                    public static string folder { get { return "Ellemex 2024\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                }

                #endregion
                #region APPLICATION "EllemexRecode"

                public static class APPLICATION_id299 //"EllemexRecode"
                {
                    /// <summary>
                    /// Recode id 299 here, lower than SelleVan's 298 plus one; ids need not follow
                    /// declaration order.
                    /// </summary>
                    public static string id { get { return "299"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex Recode"; } }
                    public static string folder { get { return "Ellemex 2024\\Ellemex Recode"; } }
                }

                #endregion
                #region APPLICATION "IxsavelStubInstaller"

                public static class APPLICATION_id176 //"IxsavelStubInstaller"
                {
                    /// <summary>
                    /// id 176 and the "Affiliate\ixsavel" paths are the same in all three
                    /// generations.
                    /// </summary>
                    public static string id { get { return "176"; } }
                    public static string name { get { return "IxsavelStubInstaller"; } }
                    public static string subkey { get { return "Affiliate\\ixsavel"; } }
                    public static string folder { get { return "Affiliate\\ixsavel"; } }
                }

                #endregion
                #region APPLICATION "EllemexMediaHome"

                public static class APPLICATION_id302 //"EllemexMediaHome"
                {
                    /// <summary>
                    /// MediaHome id 302 with the 2024 generation segment.
                    /// </summary>
                    public static string id { get { return "302"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex MediaHome"; } }
                    public static string folder { get { return "Ellemex 2024\\Ellemex MediaHome"; } }
                }

                #endregion
                #region APPLICATION "EllemexBackItUp"

                public static class APPLICATION_id304 //"EllemexBackItUp"
                {
                    /// <summary>
                    /// BackItUp id 304, one above DuplicateManager's 303, the same order as in the
                    /// later generations.
                    /// </summary>
                    public static string id { get { return "304"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex BackItUp"; } }
                    public static string folder { get { return "Ellemex 2024\\Ellemex BackItUp"; } }
                }

                #endregion
                #region APPLICATION "EllemexDuplicateManager"

                public static class APPLICATION_id303 //"EllemexDuplicateManager"
                {
                    /// <summary>
                    /// DuplicateManager id 303.
                    /// </summary>
                    public static string id { get { return "303"; } }
                    public static string name { get { return "EllemexDuplicateManager"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex DuplicateManager"; } }
                    public static string folder { get { return "Ellemex 2024\\Ellemex DuplicateManager"; } }
                }

                #endregion
                #region APPLICATION "EllemexAIPhotoTagger"

                /// <summary>
                /// folder "BraveRex" is not derived from the subkey name, same as 2025 and
                /// 2026.
                /// </summary>
                public static class APPLICATION_id305 //"EllemexAIPhotoTagger"
                {
                    public static string id { get { return "305"; } }
                    public static string name { get { return "EllemexAIPhotoTagger"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex AI Photo Tagger"; } }
                    /// <summary>
                    /// If joined under FOLDERS.ALLUSERS, folder gives "Ellemex\Ellemex
                    /// 2024\BraveRex".
                    /// </summary>
                    public static string folder { get { return "Ellemex 2024\\BraveRex"; } }
                }

                #endregion
                #region APPLICATION "NorveBex"

                public static class APPLICATION_id306 //"NorveBex"
                {
                    /// <summary>
                    /// NorveBex id 306; its path again ends in "Ellemex USBxCOPY".
                    /// </summary>
                    public static string id { get { return "306"; } }
                    public static string name { get { return "NorveBex"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex USBxCOPY"; } }
                    public static string folder { get { return "Ellemex 2024\\Ellemex USBxCOPY"; } }
                }

                #endregion
                #region APPLICATION "Ellemex AI Image Upscaler"

                public static class APPLICATION_id307 //"Ellemex AI Image Upscaler"
                {
                    /// <summary>
                    /// AI Image Upscaler id 307, the earlier counterpart of 323 in 2025.
                    /// </summary>
                    public static string id { get { return "307"; } }
                    public static string name { get { return "Ellemex AI Image Upscaler"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex AI Image Upscaler"; } }
                    public static string folder { get { return "Ellemex 2024\\Ellemex AI Image Upscaler"; } }
                }

                #endregion
                #region APPLICATION "Ellemex PhotoSnap"

                public static class APPLICATION_id308 //"Ellemex PhotoSnap"
                {
                    /// <summary>
                    /// PhotoSnap id 308, with the spaced name matching the path segment.
                    /// </summary>
                    public static string id { get { return "308"; } }
                    public static string name { get { return "Ellemex PhotoSnap"; } }
                    public static string subkey { get { return "Ellemex 2024\\Ellemex PhotoSnap"; } }
                    public static string folder { get { return "Ellemex 2024\\Ellemex PhotoSnap"; } }
                }

                #endregion
                #region APPLICATION "DriveSpan"

                public static class APPLICATION_id225 //"DriveSpan"
                {
                    /// <summary>
                    /// DriveSpan keeps id 225 and the bare "DriveSpan" paths in this generation
                    /// too.
                    /// </summary>
                    public static string id { get { return "225"; } }
                    public static string name { get { return "DriveSpan"; } }
                    public static string subkey { get { return "DriveSpan"; } }
                    public static string folder { get { return "DriveSpan"; } }
                }

                #endregion
                #region APPLICATION "Ellemex KnowHow PLUS"

                public static class APPLICATION_id226 //"Ellemex KnowHow PLUS"
                {
                    /// <summary>
                    /// KnowHow PLUS keeps id 226 and its single spaced segment unchanged.
                    /// </summary>
                    public static string id { get { return "226"; } }
                    public static string name { get { return "Ellemex KnowHow PLUS"; } }
                    public static string subkey { get { return "Ellemex KnowHow PLUS"; } }
                    public static string folder { get { return "Ellemex KnowHow PLUS"; } }
                }

                #endregion
                #region APPLICATION "Ellemex DVD Player"

                public static partial class APPLICATION_id309 //"Ellemex DVD Player"
                {
                    /// <summary>
                    /// DVD Player is 309 here, then 325 in 2025 and 346 in 2026, each with its own
                    /// generation segment.
                    /// </summary>
                    public static string id { get { return "309"; } }
                    public static string name { get { return "Ellemex DVD Player"; } }
                    /// <summary>
                    /// Joined to "Software\Ellemex", this gives "Software\Ellemex\Ellemex
                    /// 2024\Ellemex DVD Player".
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2024\\Ellemex DVD Player"; } }
                }

                #endregion

            }

            #endregion

        }

        #endregion

    }

}
