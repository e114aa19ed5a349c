/*
 * Supplies fixed path fragments for several Ellemex generations. Each generation class nests a
 * product-line class whose members are static get-only properties that return string literals for
 * folders, registry keys and per-application subkeys. No state is kept and no call order matters,
 * since each property returns the same literal on every call. The strings are relative and
 * backslash-separated, with no leading or trailing backslash, so callers join them to a hive or
 * base folder of their own. In the entries here, an application whose subkey has no generation
 * segment keeps one id across generations, while a generation-scoped one gets a new id in each.
 */
namespace Ellemex.Framework.Toolkit.CommonLocationsData
{
    static partial class ELLEMEX
    {
        /// <summary>
        /// Groups the generation 16 constants. The path strings below embed the name text "Ellemex
        /// 16" directly and never read the id or name properties, so these values and the paths are
        /// kept in step by hand.
        /// </summary>
        public static class GENERATION_id16
        {
            /// <summary>
            /// Ids are strings, so match them by exact equality. "16" is the tail of "2016", so a
            /// Contains or EndsWith test on this id would also match GENERATION_id2016.
            /// </summary>
            public static string id { get { return "16"; } }
            /// <summary>
            /// The generation name is also a path segment. "Ellemex 16" appears word for word in
            /// SHARED_FOR_GENERATION, REGISTRY_SHARED_FOR_LINES, REGISTRY_INSTALLATION and the
            /// generation-scoped application paths, so renaming it here alone leaves those paths
            /// unchanged.
            /// </summary>
            public static string name { get { return "Ellemex 16"; } }

            /// <summary>
            /// The product line name has no spaces, unlike the generation name. Ellemex16Suite and
            /// Ellemex 16 are different path segments and cannot stand in for each other when keys
            /// are built.
            /// </summary>
            public static class PRODUCT_LINE_Ellemex16Suite
            {
                /// <summary>
                /// Product line ids in this file run from 1025 for generation 12 to 1031 for 2016.
                /// They sit apart from both the generation ids and the application ids, so a bare
                /// id string does not tell which kind of entry it names.
                /// </summary>
                public static string id { get { return "1030"; } }
                public static string name { get { return "Ellemex16Suite"; } }

                /// <summary>
                /// Folder values are relative, with no drive or root. ALLUSERS and CURRENTUSER hold
                /// the same "Ellemex" text, so only the base each one is joined to tells them
                /// apart.
                /// </summary>
                public static class FOLDERS
                {
                    /// <summary>
                    /// Application folder values start at the generation or application segment,
                    /// not at Ellemex, so they read as paths under this segment. Example: Ellemex
                    /// followed by Ellemex 16\Ellemex Express gives Ellemex\Ellemex 16\Ellemex
                    /// Express.
                    /// </summary>
                    public static string ALLUSERS { get { return "Ellemex"; } }
                    /// <summary>
                    /// This holds the same text as ALLUSERS. Changing one without the other makes
                    /// the per-user and all-users trees differ in layout.
                    /// </summary>
                    public static string CURRENTUSER { get { return "Ellemex"; } }
                    /// <summary>
                    /// This has no generation segment, so generations 12, 15, 16 and 2016 all
                    /// return Ellemex\Shared and share one folder. Anything placed there is visible
                    /// to every one of them.
                    /// </summary>
                    public static string SHARED_FOR_ALL { get { return "Ellemex\\Shared"; } }
                    /// <summary>
                    /// Example: joined to a base folder B, this gives B\Ellemex\Ellemex 16\Shared.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return "Ellemex\\Ellemex 16\\Shared"; } }
                }

                /// <summary>
                /// Like FOLDERS.SHARED_FOR_ALL, this key has no generation segment. Generations 12,
                /// 15, 16 and 2016 all point at Software\Ellemex\Shared, so a value written there
                /// by one is read by the others.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    /// <summary>
                    /// In each registry class HKLM and HKCU return the same text, and the text
                    /// carries no hive prefix. The property chosen only tells the caller which hive
                    /// to open the relative path in.
                    /// </summary>
                    public static string HKLM { get { return "Software\\Ellemex\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Shared"; } }
                }

                /// <summary>
                /// Despite "LINES" in the class name, this path is scoped by the generation
                /// ("Ellemex 16"), not by the product line.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    /// <summary>
                    /// Example: Software\Ellemex, then the generation name, then Shared, giving
                    /// Software\Ellemex\Ellemex 16\Shared for this generation.
                    /// </summary>
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 16\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 16\\Shared"; } }
                }

                /// <summary>
                /// This is the only registry path that includes the product line name, giving
                /// Software\Ellemex\Ellemex 16\Ellemex16Suite\Shared.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    /// <summary>
                    /// This shares the Software\Ellemex\Ellemex 16 prefix with
                    /// REGISTRY_SHARED_FOR_LINES and adds Ellemex16Suite before Shared, so the two
                    /// keys are siblings' descendants rather than the same key.
                    /// </summary>
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 16\\Ellemex16Suite\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 16\\Ellemex16Suite\\Shared"; } }
                }

                /// <summary>
                /// The installation key is scoped by the generation only; the path has no
                /// Ellemex16Suite segment.
                /// </summary>
                public static class REGISTRY_INSTALLATION
                {
                    /// <summary>
                    /// This key sits directly under Software\Ellemex\Ellemex 16, beside Shared and
                    /// beside generation-scoped subkeys such as Ellemex 16\Ellemex Express. An
                    /// application subkey of Ellemex 16\Installation or Ellemex 16\Shared would
                    /// therefore land on the same key.
                    /// </summary>
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 16\\Installation"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 16\\Installation"; } }
                }

                /// <summary>
                /// This is the root for application subkeys. It stops at Software\Ellemex, and each
                /// APPLICATION subkey adds the rest, including any generation segment.
                /// </summary>
                public static class REGISTRY_APPLICATIONS
                {
                    /// <summary>
                    /// Neither this root nor any subkey has an edge backslash, so a join needs
                    /// exactly one between them. Example for APPLICATION_id155: Software\Ellemex, a
                    /// backslash, then Ellemex Disc2Device.
                    /// </summary>
                    public static string HKLM { get { return "Software\\Ellemex"; } }
                    public static string HKCU { get { return "Software\\Ellemex"; } }
                }

                /// <summary>
                /// The subkey and folder have no generation segment, so Software\Ellemex\Ellemex
                /// ControlCenter is the same key for every generation here. Id 63 recurs unchanged
                /// in generations 12, 15, 16, 2016 and 2017.
                /// </summary>
                public static class APPLICATION_id63
                {
                    /// <summary>
                    /// For every APPLICATION class in this file, the id value equals the number in
                    /// the class name. Keeping that match lets either one serve as the key when
                    /// looking an entry up.
                    /// </summary>
                    public static string id { get { return "63"; } }
                    /// <summary>
                    /// For most entries the name is the last subkey segment with spaces and the
                    /// hyphen dropped. Here "Ellemex ControlCenter" becomes EllemexControlCenter.
                    /// Exceptions such as SelleVan and WelcomeToEllemex mean a name cannot be
                    /// derived from a subkey in general.
                    /// </summary>
                    public static string name { get { return "EllemexControlCenter"; } }
                    /// <summary>
                    /// This is relative to REGISTRY_APPLICATIONS, so the full key in either hive is
                    /// Software\Ellemex\Ellemex ControlCenter.
                    /// </summary>
                    public static string subkey { get { return "Ellemex ControlCenter"; } }
                    public static string folder { get { return "Ellemex ControlCenter"; } }
                }

                /// <summary>
                /// Blu-ray Player keeps its hyphen and spaces in the subkey and folder but not in
                /// the name EllemexBlurayPlayer. A lookup by path must use the hyphenated text. Id
                /// 99 is the same in all five generations.
                /// </summary>
                public static class APPLICATION_id99
                {
                    public static string id { get { return "99"; } }
                    public static string name { get { return "EllemexBlurayPlayer"; } }
                    public static string subkey { get { return "Ellemex Blu-ray Player"; } }
                    public static string folder { get { return "Ellemex Blu-ray Player"; } }
                }

                /// <summary>
                /// Disc2Device has no generation segment and keeps id 155 in generations 15, 16,
                /// 2016 and 2017. All four therefore resolve to the same Software\Ellemex\Ellemex
                /// Disc2Device key and folder.
                /// </summary>
                public static class APPLICATION_id155
                {
                    public static string id { get { return "155"; } }
                    public static string name { get { return "EllemexDisc2Device"; } }
                    public static string subkey { get { return "Ellemex Disc2Device"; } }
                    public static string folder { get { return "Ellemex Disc2Device"; } }
                }

                /// <summary>
                /// Info follows the same rule as Disc2Device. It has id 157 and the path Ellemex
                /// Info in generations 15, 16, 2016 and 2017, so those generations share one key.
                /// </summary>
                public static class APPLICATION_id157
                {
                    public static string id { get { return "157"; } }
                    public static string name { get { return "EllemexInfo"; } }
                    public static string subkey { get { return "Ellemex Info"; } }
                    public static string folder { get { return "Ellemex Info"; } }
                }

                /// <summary>
                /// Burning ROM is generation-scoped, so each generation gives it its own id: 127
                /// for 12, 145 for 15, 158 for 16, 170 for 2016 and 181 for 2017.
                /// </summary>
                public static class APPLICATION_id158
                {
                    public static string id { get { return "158"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    /// <summary>
                    /// Example: joined to REGISTRY_APPLICATIONS.HKLM with a backslash, this gives
                    /// Software\Ellemex\Ellemex 16\Ellemex Burning ROM.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 16\\Ellemex Burning ROM"; } }
                    /// <summary>
                    /// The folder matches the subkey here. Placed after FOLDERS.ALLUSERS it becomes
                    /// Ellemex\Ellemex 16\Ellemex Burning ROM, next to SHARED_FOR_GENERATION's
                    /// Ellemex\Ellemex 16\Shared.
                    /// </summary>
                    public static string folder { get { return "Ellemex 16\\Ellemex Burning ROM"; } }
                }

                /// <summary>
                /// Express is generation-scoped, with id 146 for 15, 159 for 16, 171 for 2016 and
                /// 182 for 2017. The subkey and folder are equal.
                /// </summary>
                public static class APPLICATION_id159
                {
                    public static string id { get { return "159"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return "Ellemex 16\\Ellemex Express"; } }
                    public static string folder { get { return "Ellemex 16\\Ellemex Express"; } }
                }

                /// <summary>
                /// The name SelleVan shares no text with the subkey Ellemex Vision, so this entry
                /// can only be found by id or class name. The ids are 147 for 15, 163 for 16, 173
                /// for 2016 and 186 for 2017.
                /// </summary>
                public static class APPLICATION_id163
                {
                    public static string id { get { return "163"; } }
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return "Ellemex 16\\Ellemex Vision"; } }
                    public static string folder { get { return "Ellemex 16\\Ellemex Vision"; } }
                }

                /// <summary>
                /// BurnRights has id 150 for 15, 165 for 16, 178 for 2016 and 184 for 2017. Code
                /// that handles this application must read subkey and folder separately.
                /// </summary>
                public static class APPLICATION_id165
                {
                    public static string id { get { return "165"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    /// <summary>
                    /// The subkey and the folder differ here: the folder adds an Ellemex Toolkit
                    /// segment that the subkey lacks. Every BurnRights entry follows this pattern,
                    /// so one entry cannot serve as both paths.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 16\\Ellemex BurnRights"; } }
                    /// <summary>
                    /// Example: Ellemex\Ellemex 16\Ellemex Toolkit\Ellemex BurnRights under the
                    /// folder base, against Software\Ellemex\Ellemex 16\Ellemex BurnRights in the
                    /// registry.
                    /// </summary>
                    public static string folder { get { return "Ellemex 16\\Ellemex Toolkit\\Ellemex BurnRights"; } }
                }

                /// <summary>
                /// Launcher is generation-scoped, with id 151 for 15, 166 for 16, 174 for 2016 and
                /// 185 for 2017. The subkey and folder are equal.
                /// </summary>
                public static class APPLICATION_id166
                {
                    public static string id { get { return "166"; } }
                    public static string name { get { return "EllemexLauncher"; } }
                    public static string subkey { get { return "Ellemex 16\\Ellemex Launcher"; } }
                    public static string folder { get { return "Ellemex 16\\Ellemex Launcher"; } }
                }

                /// <summary>
                /// The RescueAgent and BurnRights folders share the parent Ellemex 16\Ellemex
                /// Toolkit. In the registry, though, only RescueAgent sits under an Ellemex Toolkit
                /// key. Ids are 153, 161, 175 and 188 for 15, 16, 2016 and 2017.
                /// </summary>
                public static class APPLICATION_id161
                {
                    public static string id { get { return "161"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    /// <summary>
                    /// Unlike BurnRights, RescueAgent has the Ellemex Toolkit segment in both its
                    /// subkey and its folder, so the two paths match.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 16\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                    public static string folder { get { return "Ellemex 16\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                }

                /// <summary>
                /// Members are found by name, so declaring ids 161 and 162 after 166 has no effect
                /// on lookups. Recode is 154, 162, 172 and 187 across 15, 16, 2016 and 2017.
                /// </summary>
                public static class APPLICATION_id162
                {
                    public static string id { get { return "162"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return "Ellemex 16\\Ellemex Recode"; } }
                    public static string folder { get { return "Ellemex 16\\Ellemex Recode"; } }
                }
            }
        }

        /// <summary>
        /// Generation 15 uses the same key and folder layout as generation 16, with its own
        /// generation segment "Ellemex 15" and its own ids for the generation-scoped applications.
        /// </summary>
        public static class GENERATION_id15
        {
            public static string id { get { return "15"; } }
            /// <summary>
            /// The generation-scoped paths below embed "Ellemex 15" as literal text. A change to
            /// this name has to be repeated in each of them.
            /// </summary>
            public static string name { get { return "Ellemex 15"; } }

            public static class PRODUCT_LINE_Ellemex15Suite
            {
                /// <summary>
                /// The product line id for generation 15 is 1028, with the name Ellemex15Suite.
                /// </summary>
                public static string id { get { return "1028"; } }
                public static string name { get { return "Ellemex15Suite"; } }

                /// <summary>
                /// The values here match generation 16's FOLDERS except for SHARED_FOR_GENERATION,
                /// which carries the 15 segment.
                /// </summary>
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return "Ellemex"; } }
                    public static string CURRENTUSER { get { return "Ellemex"; } }
                    public static string SHARED_FOR_ALL { get { return "Ellemex\\Shared"; } }
                    /// <summary>
                    /// Example: Ellemex\Ellemex 15\Shared, which differs from generation 16 only in
                    /// the generation segment.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return "Ellemex\\Ellemex 15\\Shared"; } }
                }

                /// <summary>
                /// This is the same Software\Ellemex\Shared key that generations 12, 16 and 2016
                /// return, so it is one key shared by all of them.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Shared"; } }
                }

                /// <summary>
                /// Example: Software\Ellemex\Ellemex 15\Shared. This is distinct from generation
                /// 16's key because the generation segment differs.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 15\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 15\\Shared"; } }
                }

                /// <summary>
                /// The full key is Software\Ellemex\Ellemex 15\Ellemex15Suite\Shared: generation
                /// segment, then product line name, then Shared.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 15\\Ellemex15Suite\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 15\\Ellemex15Suite\\Shared"; } }
                }

                /// <summary>
                /// The generation 15 installation key, Software\Ellemex\Ellemex 15\Installation,
                /// sits beside that generation's Shared key and its application subkeys.
                /// </summary>
                public static class REGISTRY_INSTALLATION
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 15\\Installation"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 15\\Installation"; } }
                }

                /// <summary>
                /// This is the same application root as in every generation here. A generation-free
                /// subkey such as Ellemex ControlCenter therefore resolves to one key for
                /// generations 15 and 16 alike.
                /// </summary>
                public static class REGISTRY_APPLICATIONS
                {
                    public static string HKLM { get { return "Software\\Ellemex"; } }
                    public static string HKCU { get { return "Software\\Ellemex"; } }
                }

                /// <summary>
                /// The text is identical to APPLICATION_id63 in the other generations, so a change
                /// here that is not repeated there makes the same id point to different keys.
                /// </summary>
                public static class APPLICATION_id63
                {
                    public static string id { get { return "63"; } }
                    public static string name { get { return "EllemexControlCenter"; } }
                    public static string subkey { get { return "Ellemex ControlCenter"; } }
                    public static string folder { get { return "Ellemex ControlCenter"; } }
                }

                public static class APPLICATION_id99
                {
                    public static string id { get { return "99"; } }
                    public static string name { get { return "EllemexBlurayPlayer"; } }
                    public static string subkey { get { return "Ellemex Blu-ray Player"; } }
                    /// <summary>
                    /// The extra space inside the braces is formatting only; the value is the same
                    /// as in the other generations.
                    /// </summary>
                    public static string folder {  get { return "Ellemex Blu-ray Player"; } }
                }

                /// <summary>
                /// Example: Software\Ellemex joined to this subkey gives Software\Ellemex\Ellemex
                /// 15\Ellemex Burning ROM, separate from generation 16's id 158 key.
                /// </summary>
                public static class APPLICATION_id145
                {
                    public static string id { get { return "145"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    public static string subkey { get { return "Ellemex 15\\Ellemex Burning ROM"; } }
                    public static string folder { get { return "Ellemex 15\\Ellemex Burning ROM"; } }
                }

                /// <summary>
                /// Express for generation 15 resolves to Software\Ellemex\Ellemex 15\Ellemex
                /// Express.
                /// </summary>
                public static class APPLICATION_id146
                {
                    public static string id { get { return "146"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return "Ellemex 15\\Ellemex Express"; } }
                    public static string folder { get { return "Ellemex 15\\Ellemex Express"; } }
                }

                /// <summary>
                /// As in generation 16, the name SelleVan does not appear in the Ellemex Vision
                /// path.
                /// </summary>
                public static class APPLICATION_id147
                {
                    public static string id { get { return "147"; } }
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return "Ellemex 15\\Ellemex Vision"; } }
                    public static string folder { get { return "Ellemex 15\\Ellemex Vision"; } }
                }

                /// <summary>
                /// BackItUp appears in generations 12, 15 and 2017 in this file, with ids 126, 148
                /// and 192. Each id has its own generation segment in the path.
                /// </summary>
                public static class APPLICATION_id148
                {
                    public static string id { get { return "148"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return "Ellemex 15\\Ellemex BackItUp"; } }
                    public static string folder { get { return "Ellemex 15\\Ellemex BackItUp"; } }
                }

                /// <summary>
                /// In this file the Welcome entry, id 149, is defined for generation 15 alone.
                /// </summary>
                public static class APPLICATION_id149
                {
                    public static string id { get { return "149"; } }
                    /// <summary>
                    /// The name does not follow the subkey here: "WelcomeToEllemex" against
                    /// "Ellemex Welcome".
                    /// </summary>
                    public static string name { get { return "WelcomeToEllemex"; } }
                    public static string subkey { get { return "Ellemex 15\\Ellemex Welcome"; } }
                    public static string folder { get { return "Ellemex 15\\Ellemex Welcome"; } }
                }

                /// <summary>
                /// The BurnRights registry key here is Software\Ellemex\Ellemex 15\Ellemex
                /// BurnRights.
                /// </summary>
                public static class APPLICATION_id150
                {
                    public static string id { get { return "150"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return "Ellemex 15\\Ellemex BurnRights"; } }
                    /// <summary>
                    /// As in other generations, only the folder carries the Ellemex Toolkit
                    /// segment.
                    /// </summary>
                    public static string folder { get { return "Ellemex 15\\Ellemex Toolkit\\Ellemex BurnRights"; } }
                }

                /// <summary>
                /// Launcher for generation 15 resolves to Software\Ellemex\Ellemex 15\Ellemex
                /// Launcher.
                /// </summary>
                public static class APPLICATION_id151
                {
                    public static string id { get { return "151"; } }
                    public static string name { get { return "EllemexLauncher"; } }
                    public static string subkey { get { return "Ellemex 15\\Ellemex Launcher"; } }
                    public static string folder { get { return "Ellemex 15\\Ellemex Launcher"; } }
                }

                /// <summary>
                /// Both the subkey and the folder include Ellemex Toolkit, giving
                /// Software\Ellemex\Ellemex 15\Ellemex Toolkit\Ellemex RescueAgent in the registry.
                /// </summary>
                public static class APPLICATION_id153
                {
                    public static string id { get { return "153"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    public static string subkey { get { return "Ellemex 15\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                    public static string folder { get { return "Ellemex 15\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                }

                /// <summary>
                /// Recode for generation 15 resolves to Software\Ellemex\Ellemex 15\Ellemex Recode.
                /// </summary>
                public static class APPLICATION_id154
                {
                    public static string id { get { return "154"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return "Ellemex 15\\Ellemex Recode"; } }
                    public static string folder { get { return "Ellemex 15\\Ellemex Recode"; } }
                }

                /// <summary>
                /// The generation-free entries are declared last in this generation, which changes
                /// nothing. The key is still Software\Ellemex\Ellemex Disc2Device, shared with the
                /// other generations.
                /// </summary>
                public static class APPLICATION_id155
                {
                    public static string id { get { return "155"; } }
                    public static string name { get { return "EllemexDisc2Device"; } }
                    public static string subkey { get { return "Ellemex Disc2Device"; } }
                    public static string folder { get { return "Ellemex Disc2Device"; } }
                }

                /// <summary>
                /// The same Ellemex Info key as in generations 16, 2016 and 2017.
                /// </summary>
                public static class APPLICATION_id157
                {
                    public static string id { get { return "157"; } }
                    public static string name { get { return "EllemexInfo"; } }
                    public static string subkey { get { return "Ellemex Info"; } }
                    public static string folder { get { return "Ellemex Info"; } }
                }
            }
        }

        /// <summary>
        /// Generation id "2016" and name "Ellemex 2016" form the segment in its shared and
        /// installation paths, giving for example Software\Ellemex\Ellemex 2016\Installation.
        /// </summary>
        public static class GENERATION_id2016
        {
            /// <summary>
            /// The id has four digits where 12, 15 and 16 have two. Match it by exact text like the
            /// others.
            /// </summary>
            public static string id { get { return "2016"; } }
            /// <summary>
            /// "Ellemex 2016" and "Ellemex 16" are different segments, so the two generations never
            /// share a generation-scoped key or folder.
            /// </summary>
            public static string name { get { return "Ellemex 2016"; } }

            public static class PRODUCT_LINE_Ellemex2016Suite
            {
                /// <summary>
                /// The product line id for generation 2016 is 1031, with the name Ellemex2016Suite.
                /// </summary>
                public static string id { get { return "1031"; } }
                public static string name { get { return "Ellemex2016Suite"; } }

                /// <summary>
                /// These values match the other generations' FOLDERS except for
                /// SHARED_FOR_GENERATION.
                /// </summary>
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return "Ellemex"; } }
                    public static string CURRENTUSER { get { return "Ellemex"; } }
                    public static string SHARED_FOR_ALL { get { return "Ellemex\\Shared"; } }
                    /// <summary>
                    /// Example: Ellemex\Ellemex 2016\Shared under the chosen base folder.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return "Ellemex\\Ellemex 2016\\Shared"; } }
                }

                /// <summary>
                /// This is the same cross-generation Software\Ellemex\Shared key as in generations
                /// 12, 15 and 16.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Shared"; } }
                }

                /// <summary>
                /// The generation-scoped shared key is Software\Ellemex\Ellemex 2016\Shared.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 2016\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 2016\\Shared"; } }
                }

                /// <summary>
                /// The generation segment is followed by the product line name, giving
                /// Software\Ellemex\Ellemex 2016\Ellemex2016Suite\Shared.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 2016\\Ellemex2016Suite\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 2016\\Ellemex2016Suite\\Shared"; } }
                }

                public static class REGISTRY_INSTALLATION
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 2016\\Installation"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 2016\\Installation"; } }
                }

                /// <summary>
                /// The application root is Software\Ellemex here as well, so generation-free
                /// subkeys in 2016 resolve to the same keys as in the other generations.
                /// </summary>
                public static class REGISTRY_APPLICATIONS
                {
                    public static string HKLM { get { return "Software\\Ellemex"; } }
                    public static string HKCU { get { return "Software\\Ellemex"; } }
                }

                public static class APPLICATION_id63
                {
                    public static string id { get { return "63"; } }
                    public static string name { get { return "EllemexControlCenter"; } }
                    public static string subkey { get { return "Ellemex ControlCenter"; } }
                    public static string folder { get { return "Ellemex ControlCenter"; } }
                }

                public static class APPLICATION_id99
                {
                    public static string id { get { return "99"; } }
                    public static string name { get { return "EllemexBlurayPlayer"; } }
                    public static string subkey { get { return "Ellemex Blu-ray Player"; } }
                    public static string folder { get { return "Ellemex Blu-ray Player"; } }
                }

                /// <summary>
                /// CoverDesigner has no generation segment and has id 128 in both 2016 and 2017, so
                /// the two generations share Software\Ellemex\Ellemex CoverDesigner.
                /// </summary>
                public static class APPLICATION_id128
                {
                    public static string id { get { return "128"; } }
                    public static string name { get { return "EllemexCoverDesigner"; } }
                    public static string subkey { get { return "Ellemex CoverDesigner"; } }
                    public static string folder { get { return "Ellemex CoverDesigner"; } }
                }

                public static class APPLICATION_id155
                {
                    public static string id { get { return "155"; } }
                    public static string name { get { return "EllemexDisc2Device"; } }
                    public static string subkey { get { return "Ellemex Disc2Device"; } }
                    public static string folder { get { return "Ellemex Disc2Device"; } }
                }

                public static class APPLICATION_id157
                {
                    public static string id { get { return "157"; } }
                    public static string name { get { return "EllemexInfo"; } }
                    public static string subkey { get { return "Ellemex Info"; } }
                    public static string folder { get { return "Ellemex Info"; } }
                }

                /// <summary>
                /// Burning ROM for 2016 gets its own id, 170, and the key Software\Ellemex\Ellemex
                /// 2016\Ellemex Burning ROM.
                /// </summary>
                public static class APPLICATION_id170
                {
                    public static string id { get { return "170"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    public static string subkey { get { return "Ellemex 2016\\Ellemex Burning ROM"; } }
                    public static string folder { get { return "Ellemex 2016\\Ellemex Burning ROM"; } }
                }

                /// <summary>
                /// Express for 2016 has id 171 and the key Software\Ellemex\Ellemex 2016\Ellemex
                /// Express.
                /// </summary>
                public static class APPLICATION_id171
                {
                    public static string id { get { return "171"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return "Ellemex 2016\\Ellemex Express"; } }
                    public static string folder { get { return "Ellemex 2016\\Ellemex Express"; } }
                }

                /// <summary>
                /// Ellemex Vision for 2016 has id 173; the name SelleVan does not match the path.
                /// </summary>
                public static class APPLICATION_id173
                {
                    public static string id { get { return "173"; } }
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return "Ellemex 2016\\Ellemex Vision"; } }
                    public static string folder { get { return "Ellemex 2016\\Ellemex Vision"; } }
                }

                public static class APPLICATION_id178
                {
                    public static string id { get { return "178"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return "Ellemex 2016\\Ellemex BurnRights"; } }
                    /// <summary>
                    /// The folder adds the Ellemex Toolkit segment that the subkey lacks, as for
                    /// every BurnRights entry.
                    /// </summary>
                    public static string folder { get { return "Ellemex 2016\\Ellemex Toolkit\\Ellemex BurnRights"; } }
                }

                /// <summary>
                /// Launcher for 2016 has id 174 and the key Software\Ellemex\Ellemex 2016\Ellemex
                /// Launcher.
                /// </summary>
                public static class APPLICATION_id174
                {
                    public static string id { get { return "174"; } }
                    public static string name { get { return "EllemexLauncher"; } }
                    public static string subkey { get { return "Ellemex 2016\\Ellemex Launcher"; } }
                    public static string folder { get { return "Ellemex 2016\\Ellemex Launcher"; } }
                }

                /// <summary>
                /// RescueAgent for 2016 keeps Ellemex Toolkit in both paths, with id 175.
                /// </summary>
                public static class APPLICATION_id175
                {
                    public static string id { get { return "175"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    public static string subkey { get { return "Ellemex 2016\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                    public static string folder { get { return "Ellemex 2016\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                }

                /// <summary>
                /// Recode for 2016 has id 172 and the key Software\Ellemex\Ellemex 2016\Ellemex
                /// Recode.
                /// </summary>
                public static class APPLICATION_id172
                {
                    public static string id { get { return "172"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return "Ellemex 2016\\Ellemex Recode"; } }
                    public static string folder { get { return "Ellemex 2016\\Ellemex Recode"; } }
                }

                /// <summary>
                /// This affiliate entry sits under an Affiliate segment instead of an Ellemex one.
                /// Joined to REGISTRY_APPLICATIONS it still gives
                /// Software\Ellemex\Affiliate\ixsavel.
                /// </summary>
                public static class APPLICATION_id176
                {
                    /// <summary>
                    /// Id 176 and both paths are identical in 2016 and 2017. With no generation
                    /// segment, both generations share this one key and folder.
                    /// </summary>
                    public static string id { get { return "176"; } }
                    public static string name { get { return "IxsavelStubInstaller"; } }
                    public static string subkey { get { return "Affiliate\\ixsavel"; } }
                    public static string folder { get { return "Affiliate\\ixsavel"; } }
                }
            }
        }

        public static partial class GENERATION_id2017
        {
            public static partial class PRODUCT_LINE_Ellemex2017Suite
            {
                /// <summary>
                /// This is the same application root as in every other generation, so 2017 subkeys
                /// resolve under Software\Ellemex as well.
                /// </summary>
                public static class REGISTRY_APPLICATIONS
                {
                    /// <summary>
                    /// The padding before the braces is layout only and leaves the values
                    /// unchanged.
                    /// </summary>
                    public static string HKLM                          { get { return "Software\\Ellemex"; } }
                    public static string HKCU                          { get { return "Software\\Ellemex"; } }
                }

                /// <summary>
                /// The generation-free entries ControlCenter, Blu-ray Player, CoverDesigner,
                /// Disc2Device and Info keep the same ids and paths as in generation 2016.
                /// </summary>
                public static class APPLICATION_id63
                {
                    public static string id                            { get { return "63"; } }
                    public static string name                          { get { return "EllemexControlCenter"; } }
                    public static string subkey                        { get { return "Ellemex ControlCenter"; } }
                    public static string folder                        { get { return "Ellemex ControlCenter"; } }
                }

                public static class APPLICATION_id99
                {
                    public static string id                            { get { return "99"; } }
                    public static string name                          { get { return "EllemexBlurayPlayer"; } }
                    public static string subkey                        { get { return "Ellemex Blu-ray Player"; } }
                    public static string folder                        { get { return "Ellemex Blu-ray Player"; } }
                }

                public static class APPLICATION_id128
                {
                    public static string id                            { get { return "128"; } }
                    public static string name                          { get { return "EllemexCoverDesigner"; } }
                    public static string subkey                        { get { return "Ellemex CoverDesigner"; } }
                    public static string folder                        { get { return "Ellemex CoverDesigner"; } }
                }

                public static class APPLICATION_id155
                {
                    public static string id                            { get { return "155"; } }
                    public static string name                          { get { return "EllemexDisc2Device"; } }
                    public static string subkey                        { get { return "Ellemex Disc2Device"; } }
                    public static string folder                        { get { return "Ellemex Disc2Device"; } }
                }

                public static class APPLICATION_id157
                {
                    public static string id                            { get { return "157"; } }
                    public static string name                          { get { return "EllemexInfo"; } }
                    public static string subkey                        { get { return "Ellemex Info"; } }
                    public static string folder                        { get { return "Ellemex Info"; } }
                }

                /// <summary>
                /// Burning ROM for 2017 is id 181, the fifth id this application has across the
                /// generations here.
                /// </summary>
                public static class APPLICATION_id181
                {
                    public static string id                            { get { return "181"; } }
                    public static string name                          { get { return "EllemexBurningROM"; } }
                    /// <summary>
                    /// Example: joined to the root above, this gives Software\Ellemex\Ellemex
                    /// 2017\Ellemex Burning ROM.
                    /// </summary>
                    public static string subkey                        { get { return "Ellemex 2017\\Ellemex Burning ROM"; } }
                    public static string folder                        { get { return "Ellemex 2017\\Ellemex Burning ROM"; } }
                }

                /// <summary>
                /// Express for 2017 has id 182 and the key Software\Ellemex\Ellemex 2017\Ellemex
                /// Express.
                /// </summary>
                public static class APPLICATION_id182
                {
                    public static string id                            { get { return "182"; } }
                    public static string name                          { get { return "EllemexExpress"; } }
                    public static string subkey                        { get { return "Ellemex 2017\\Ellemex Express"; } }
                    public static string folder                        { get { return "Ellemex 2017\\Ellemex Express"; } }
                }

                /// <summary>
                /// Ellemex Vision for 2017 has id 186, and its name SelleVan again does not match
                /// the path.
                /// </summary>
                public static class APPLICATION_id186
                {
                    public static string id                            { get { return "186"; } }
                    public static string name                          { get { return "SelleVan"; } }
                    public static string subkey                        { get { return "Ellemex 2017\\Ellemex Vision"; } }
                    public static string folder                        { get { return "Ellemex 2017\\Ellemex Vision"; } }
                }

                /// <summary>
                /// BurnRights for 2017 has id 184. The registry key is Software\Ellemex\Ellemex
                /// 2017\Ellemex BurnRights.
                /// </summary>
                public static class APPLICATION_id184
                {
                    public static string id                            { get { return "184"; } }
                    public static string name                          { get { return "EllemexBurnRights"; } }
                    public static string subkey                        { get { return "Ellemex 2017\\Ellemex BurnRights"; } }
                    /// <summary>
                    /// The folder adds the Ellemex Toolkit segment that the subkey lacks.
                    /// </summary>
                    public static string folder                        { get { return "Ellemex 2017\\Ellemex Toolkit\\Ellemex BurnRights"; } }
                }

                /// <summary>
                /// Launcher for 2017 has id 185, one below the Vision entry's 186 but declared
                /// after it, which has no effect on lookups.
                /// </summary>
                public static class APPLICATION_id185
                {
                    public static string id                            { get { return "185"; } }
                    public static string name                          { get { return "EllemexLauncher"; } }
                    public static string subkey                        { get { return "Ellemex 2017\\Ellemex Launcher"; } }
                    public static string folder                        { get { return "Ellemex 2017\\Ellemex Launcher"; } }
                }

                /// <summary>
                /// RescueAgent for 2017 keeps Ellemex Toolkit in both paths, with id 188.
                /// </summary>
                public static class APPLICATION_id188
                {
                    public static string id                            { get { return "188"; } }
                    public static string name                          { get { return "EllemexRescueAgent"; } }
                    public static string subkey                        { get { return "Ellemex 2017\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                    public static string folder                        { get { return "Ellemex 2017\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                }

                /// <summary>
                /// Recode for 2017 has id 187 and the key Software\Ellemex\Ellemex 2017\Ellemex
                /// Recode.
                /// </summary>
                public static class APPLICATION_id187
                {
                    public static string id                            { get { return "187"; } }
                    public static string name                          { get { return "EllemexRecode"; } }
                    public static string subkey                        { get { return "Ellemex 2017\\Ellemex Recode"; } }
                    public static string folder                        { get { return "Ellemex 2017\\Ellemex Recode"; } }
                }

                /// <summary>
                /// This is a copy of generation 2016's APPLICATION_id176. The two must stay equal
                /// for the shared Affiliate\ixsavel key to keep one meaning.
                /// </summary>
                public static class APPLICATION_id176
                {
                    public static string id                            { get { return "176"; } }
                    public static string name                          { get { return "IxsavelStubInstaller"; } }
                    public static string subkey                        { get { return "Affiliate\\ixsavel"; } }
                    public static string folder                        { get { return "Affiliate\\ixsavel"; } }
                }

                /// <summary>
                /// In this file MediaHome, id 191, is defined for generation 2017 alone, under
                /// Ellemex 2017\Ellemex MediaHome.
                /// </summary>
                public static class APPLICATION_id191
                {
                    public static string id                            { get { return "191"; } }
                    public static string name                          { get { return "EllemexMediaHome"; } }
                    public static string subkey                        { get { return "Ellemex 2017\\Ellemex MediaHome"; } }
                    public static string folder                        { get { return "Ellemex 2017\\Ellemex MediaHome"; } }
                }

                /// <summary>
                /// BackItUp for 2017 has id 192, distinct from 126 in generation 12 and 148 in
                /// generation 15.
                /// </summary>
                public static class APPLICATION_id192
                {
                    public static string id                            { get { return "192"; } }
                    public static string name                          { get { return "EllemexBackItUp"; } }
                    public static string subkey                        { get { return "Ellemex 2017\\Ellemex BackItUp"; } }
                    public static string folder                        { get { return "Ellemex 2017\\Ellemex BackItUp"; } }
                }
            }
        }

        public static partial class GENERATION_id12
        {
            /// <summary>
            /// Generation 12 uses the same layout as 15, 16 and 2016, with "Ellemex 12" as its
            /// generation segment.
            /// </summary>
            public static string id { get { return "12"; } }
            /// <summary>
            /// The generation-scoped paths below embed "Ellemex 12" as literal text, so this name
            /// and those paths change together.
            /// </summary>
            public static string name { get { return "Ellemex 12"; } }

            public static partial class PRODUCT_LINE_Ellemex12Suite
            {
                /// <summary>
                /// The product line id for generation 12 is 1025, the lowest product line id in
                /// this file.
                /// </summary>
                public static string id { get { return "1025"; } }
                public static string name { get { return "Ellemex12Suite"; } }

                /// <summary>
                /// These values match the other generations' FOLDERS except for the generation
                /// segment in SHARED_FOR_GENERATION.
                /// </summary>
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return "Ellemex"; } }
                    public static string CURRENTUSER { get { return "Ellemex"; } }
                    public static string SHARED_FOR_ALL { get { return "Ellemex\\Shared"; } }
                    /// <summary>
                    /// Example: Ellemex\Ellemex 12\Shared under the chosen base folder.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return "Ellemex\\Ellemex 12\\Shared"; } }
                }

                /// <summary>
                /// This is the same cross-generation Software\Ellemex\Shared key as in generations
                /// 15, 16 and 2016.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Shared"; } }
                }

                /// <summary>
                /// The generation-scoped shared key for 12 is Software\Ellemex\Ellemex 12\Shared.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 12\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 12\\Shared"; } }
                }

                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    /// <summary>
                    /// This includes the product line name, giving Software\Ellemex\Ellemex
                    /// 12\Ellemex12Suite\Shared.
                    /// </summary>
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 12\\Ellemex12Suite\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 12\\Ellemex12Suite\\Shared"; } }
                }

                public static class REGISTRY_INSTALLATION
                {
                    /// <summary>
                    /// The installation key for generation 12 is Software\Ellemex\Ellemex
                    /// 12\Installation.
                    /// </summary>
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 12\\Installation"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 12\\Installation"; } }
                }

                public static class REGISTRY_APPLICATIONS
                {
                    /// <summary>
                    /// The application root is identical to that of the other generations.
                    /// </summary>
                    public static string HKLM { get { return "Software\\Ellemex"; } }
                    public static string HKCU { get { return "Software\\Ellemex"; } }
                }

                /// <summary>
                /// The same generation-free ControlCenter entry, id 63, as in every other
                /// generation here.
                /// </summary>
                public static class APPLICATION_id63
                {
                    public static string id { get { return "63"; } }
                    public static string name { get { return "EllemexControlCenter"; } }
                    public static string subkey { get { return "Ellemex ControlCenter"; } }
                    public static string folder { get { return "Ellemex ControlCenter"; } }
                }

                /// <summary>
                /// The same Blu-ray Player entry, id 99, as in every other generation here.
                /// </summary>
                public static class APPLICATION_id99
                {
                    public static string id { get { return "99"; } }
                    public static string name { get { return "EllemexBlurayPlayer"; } }
                    public static string subkey { get { return "Ellemex Blu-ray Player"; } }
                    public static string folder { get { return "Ellemex Blu-ray Player"; } }
                }

                /// <summary>
                /// BackItUp for generation 12 has id 126 and the key Software\Ellemex\Ellemex
                /// 12\Ellemex BackItUp.
                /// </summary>
                public static class APPLICATION_id126
                {
                    public static string id { get { return "126"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return "Ellemex 12\\Ellemex BackItUp"; } }
                    public static string folder { get { return "Ellemex 12\\Ellemex BackItUp"; } }
                }

                /// <summary>
                /// Burning ROM for generation 12 has id 127, the lowest of its five ids in this
                /// file.
                /// </summary>
                public static class APPLICATION_id127
                {
                    public static string id { get { return "127"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    /// <summary>
                    /// Joined to REGISTRY_APPLICATIONS.HKLM this gives Software\Ellemex\Ellemex
                    /// 12\Ellemex Burning ROM.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 12\\Ellemex Burning ROM"; } }
                    /// <summary>
                    /// Example: joined to REGISTRY_APPLICATIONS.HKCU this gives
                    /// Software\Ellemex\Ellemex 12\Ellemex Burning ROM in the current-user hive.
                    /// </summary>
                    public static string folder { get { return "Ellemex 12\\Ellemex Burning ROM"; } }
                }
            }
        }
    }
}
