/*
 * Holds a fixed lookup tree of folder and registry path fragments. The tree runs ELLEMEX, then
 * GENERATION_id11, then a product-line class, then either a group of roots or an APPLICATION_idN
 * class. Every member is a get-only static string property that returns a literal, so there is no
 * mutable state, no setup and no order of calls, and each read returns the same text. Each product
 * line pairs relative folder roots with registry key paths under HKLM and HKCU, and each
 * application entry gives an id, a name, a subkey and a folder. The strings have no leading or
 * trailing backslash, so a full path comes from joining a root and a subkey with one separator.
 * ELLEMEX is internal, so the tree is reachable only inside its own assembly.
 */
namespace Ellemex.Framework.Toolkit.CommonLocationsData
{
    internal static partial class ELLEMEX
    {
        public static partial class GENERATION_id11
        {
            public static partial class PRODUCT_LINE_Ellemex2021Suite
            {
                /// <summary>
                /// PRODUCT_LINE_Ellemex2021Suite is partial, so the compiler merges these two
                /// entries with any other declaration of that class in the assembly. The same two
                /// classes, with identical values, are also nested in the 2020 and 2019 line
                /// classes. Because each copy sits in a different product-line class, the repeated
                /// class name does not clash, but a reference must name the line class to pick one.
                /// </summary>
                public static class APPLICATION_id225
                {
                    /// <summary>
                    /// The id is a string, not a number, so matching it is a text comparison. "225"
                    /// matches, but "0225" does not. Sorting these ids as text puts "1035" before
                    /// "225" because '1' orders before '2'.
                    /// </summary>
                    public static string id { get { return "225"; } }
                    /// <summary>
                    /// Name, subkey and folder are the same text here and contain no separator. The
                    /// subkey therefore joins to an application root as a single key segment, and
                    /// the folder forms a single directory level.
                    /// </summary>
                    public static string name { get { return "DriveSpan"; } }
                    public static string subkey { get { return "DriveSpan"; } }
                    /// <summary>
                    /// The folder has no drive and no leading separator, so it names a directory
                    /// only relative to some base path.
                    /// </summary>
                    public static string folder { get { return "DriveSpan"; } } 
                }
                /// <summary>
                /// This entry keeps spaces in its name, unlike the joined names of entries such as
                /// APPLICATION_id63. Names do not follow one spelling rule, so they have to be
                /// compared exactly as stored.
                /// </summary>
                public static class APPLICATION_id226
                {
                    public static string id { get { return "226"; } }
                    public static string name { get { return "Ellemex KnowHow PLUS"; } }
                    public static string subkey { get { return "Ellemex KnowHow PLUS"; } }
                    public static string folder { get { return "Ellemex KnowHow PLUS"; } } 
                }
            }

            /// <summary>
            /// Each product line provides id, name, folder roots, registry roots and one nested
            /// class per application. Tools reach an entry as
            /// ELLEMEX.GENERATION_id11.PRODUCT_LINE_x.APPLICATION_idN.
            /// </summary>
            public static class PRODUCT_LINE_Ellemex2020Suite
            {
                /// <summary>
                /// The four product-line ids in this document run 1035, 1034, 1033 and 1032, from
                /// the 2020 line down to the 2017 line. None of them equals an application id used
                /// here; the highest application id is 392.
                /// </summary>
                public static string id { get { return "1035"; } }
                /// <summary>
                /// The same text appears literally as a key segment in
                /// REGISTRY_SHARED_FOR_APPLICATIONS below and is not derived from this property.
                /// Changing one without the other leaves the two out of step.
                /// </summary>
                public static string name { get { return "Ellemex2020Suite"; } }
                /// <summary>
                /// The folder roots are relative names without a drive. ALLUSERS and CURRENTUSER
                /// return the same text, so choosing between them changes nothing in the string.
                /// Any difference comes only from the base directory each is joined to.
                /// </summary>
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return "Ellemex"; } }
                    public static string CURRENTUSER { get { return "Ellemex"; } }
                    /// <summary>
                    /// SHARED_FOR_ALL is the common root plus Shared, two segments, and it is
                    /// identical in all four lines. SHARED_FOR_GENERATION puts the line's year
                    /// segment between them, giving three segments.
                    /// </summary>
                    public static string SHARED_FOR_ALL { get { return "Ellemex\\Shared"; } }
                    public static string SHARED_FOR_GENERATION { get { return "Ellemex\\Ellemex 2020\\Shared"; } }
                }
                /// <summary>
                /// This key path is the same, character for character, in every product line,
                /// including the 2017 one. Values stored under it are therefore not separated by
                /// line or year.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    /// <summary>
                    /// HKLM and HKCU return the same path starting with Software. The pair differs
                    /// only in which root a caller opens it under, and this holds for every
                    /// registry group in every line here.
                    /// </summary>
                    public static string HKLM { get { return "Software\\Ellemex\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Shared"; } }
                }
                /// <summary>
                /// Despite the plural name, each line's value is its own. The path is
                /// FOLDERS.SHARED_FOR_GENERATION with Software and one separator put in front, so
                /// the folder and the key end in the same year segment followed by Shared.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 2020\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 2020\\Shared"; } }
                }
                /// <summary>
                /// The path is the REGISTRY_SHARED_FOR_LINES path with the line name inserted
                /// before the final Shared segment. That gives five segments instead of four. The
                /// 2019 and 2018 lines follow the same pattern with their own names.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    /// <summary>
                    /// This adds the line name "Ellemex2020Suite" under the year key, so
                    /// applications of this line share settings here separately from other lines of
                    /// the same year.
                    /// </summary>
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 2020\\Ellemex2020Suite\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 2020\\Ellemex2020Suite\\Shared"; } }
                }
                /// <summary>
                /// Installation sits directly under the year segment, beside the line-wide Shared
                /// key, with no line-name segment. Unlike REGISTRY_SHARED_FOR_APPLICATIONS, its
                /// path does not contain the text of the name property.
                /// </summary>
                public static class REGISTRY_INSTALLATION
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 2020\\Installation"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 2020\\Installation"; } }
                }
                /// <summary>
                /// Only the common root is given here; the year segment, when there is one, comes
                /// from each application's subkey. The 2020, 2019 and 2018 lines all return this
                /// same root. Entries whose subkey has no year segment, such as APPLICATION_id63,
                /// therefore resolve to the same full key in all three lines.
                /// </summary>
                public static class REGISTRY_APPLICATIONS
                {
                    /// <summary>
                    /// This is the root under which every application subkey in this line is
                    /// resolved. For example, with subkey "Ellemex 2020\Ellemex Vision" the full
                    /// key is "Software\Ellemex\Ellemex 2020\Ellemex Vision".
                    /// </summary>
                    public static string HKLM { get { return "Software\\Ellemex"; } }
                    public static string HKCU { get { return "Software\\Ellemex"; } }
                }
                /// <summary>
                /// APPLICATION_id63 has the same class name and returns the same four values in
                /// every line that declares it. Code holding only the class name still needs the
                /// line class in front to reach it.
                /// </summary>
                public static class APPLICATION_id63
                {
                    public static string id { get { return "63"; } }
                    /// <summary>
                    /// The name drops the space ("EllemexControlCenter") while subkey and folder
                    /// keep it ("Ellemex ControlCenter"). The value must not be reused as a path.
                    /// </summary>
                    public static string name { get { return "EllemexControlCenter"; } }
                    public static string subkey { get { return "Ellemex ControlCenter"; } }
                    public static string folder { get { return "Ellemex ControlCenter"; } } 
                }
                /// <summary>
                /// Names are not formed from subkeys by dropping spaces. Removing the spaces from
                /// this subkey still leaves a hyphen that the name does not have, so a text rule
                /// mapping one to the other would miss this entry.
                /// </summary>
                public static class APPLICATION_id99
                {
                    public static string id { get { return "99"; } }
                    public static string name { get { return "EllemexBlurayPlayer"; } }
                    public static string subkey { get { return "Ellemex Blu-ray Player"; } }
                    public static string folder { get { return "Ellemex Blu-ray Player"; } } 
                }
                /// <summary>
                /// The subkey and folder carry no year segment. Like APPLICATION_id63, this entry
                /// points to one key and one folder, whichever of the 2020, 2019 or 2018 lines is
                /// used.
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
                /// <summary>
                /// This variant marks itself by appending VL to the last segment of its subkey and
                /// folder. APPLICATION_id392 instead puts VL into the year segment. Code that finds
                /// variants by one of these two patterns will not find the other.
                /// </summary>
                public static class APPLICATION_id387
                {
                    public static string id { get { return "387"; } }
                    public static string name { get { return "EllemexCoverDesignerVL"; } }
                    public static string subkey { get { return "Ellemex CoverDesigner VL"; } }
                    public static string folder { get { return "Ellemex CoverDesigner VL"; } } 
                }
                /// <summary>
                /// As with APPLICATION_id387, the variant's id is far from its base entry's id, 388
                /// against 155. The link between the two exists only in their strings.
                /// </summary>
                public static class APPLICATION_id388
                {
                    public static string id { get { return "388"; } }
                    public static string name { get { return "EllemexDisc2DeviceVL"; } }
                    public static string subkey { get { return "Ellemex Disc2Device VL"; } }
                    public static string folder { get { return "Ellemex Disc2Device VL"; } } 
                }
                /// <summary>
                /// For ids 63, 99, 128, 155 and 157, the ids and strings are identical in the 2020,
                /// 2019 and 2018 lines. The VL entries 387, 388 and 392 appear only in this line,
                /// since the 2019 and 2018 classes are not partial and declare none of them.
                /// </summary>
                public static class APPLICATION_id157
                {
                    public static string id { get { return "157"; } }
                    public static string name { get { return "EllemexInfo"; } }
                    public static string subkey { get { return "Ellemex Info"; } }
                    public static string folder { get { return "Ellemex Info"; } } 
                }
                /// <summary>
                /// From here most entries carry the year segment in both subkey and folder, and
                /// their ids differ per line. This name maps to 230 here, 215 in the 2019 line and
                /// 198 in the 2018 line, so an id identifies an application only together with its
                /// line.
                /// </summary>
                public static class APPLICATION_id230
                {
                    public static string id { get { return "230"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    /// <summary>
                    /// Neither the subkey nor the REGISTRY_APPLICATIONS root has a leading or
                    /// trailing backslash, so joining them needs exactly one separator inserted.
                    /// Without it, the last root segment runs straight into the year segment.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2020\\Ellemex Burning ROM"; } }
                    public static string folder { get { return "Ellemex 2020\\Ellemex Burning ROM"; } } 
                }
                /// <summary>
                /// This entry follows the same per-line pattern: id 231 here, APPLICATION_id216 in
                /// the 2019 line and APPLICATION_id199 in the 2018 line, all with the same name.
                /// </summary>
                public static class APPLICATION_id231
                {
                    public static string id { get { return "231"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return "Ellemex 2020\\Ellemex Express"; } }
                    public static string folder { get { return "Ellemex 2020\\Ellemex Express"; } } 
                }
                /// <summary>
                /// The name shares no word with the last segment of the subkey. The name cannot be
                /// used to work out the key or folder, so the subkey and folder properties have to
                /// be read.
                /// </summary>
                public static class APPLICATION_id234
                {
                    public static string id { get { return "234"; } }
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return "Ellemex 2020\\Ellemex Vision"; } }
                    public static string folder { get { return "Ellemex 2020\\Ellemex Vision"; } } 
                }
                public static class APPLICATION_id392
                {
                    /// <summary>
                    /// The id is 392, and the name is APPLICATION_id234's name with VL appended.
                    /// The two subkeys end in the same leaf and differ only in their first segment.
                    /// </summary>
                    public static string id { get { return "392"; } }
                    public static string name { get { return "SelleVanVL"; } }
                    /// <summary>
                    /// The path starts at "Ellemex 2020 VL", not "Ellemex 2020". A lookup that
                    /// prefixes every application in this line with "Ellemex 2020\" would miss this
                    /// one.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2020 VL\\Ellemex Vision"; } }
                    /// <summary>
                    /// This matches the subkey at 139 and also starts at "Ellemex 2020 VL".
                    /// </summary>
                    public static string folder { get { return "Ellemex 2020 VL\\Ellemex Vision"; } } 
                }
                public static class APPLICATION_id233
                {
                    /// <summary>
                    /// The ids for this entry are 233 here, 218 in the 2019 line and 201 in the
                    /// 2018 line. The extra folder level appears in all three.
                    /// </summary>
                    public static string id { get { return "233"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return "Ellemex 2020\\Ellemex BurnRights"; } }
                    /// <summary>
                    /// The folder nests the application under an extra "Ellemex Toolkit" level
                    /// while the subkey at 146 does not, so this entry is one of the few where
                    /// subkey and folder differ. Code that builds the folder path from the subkey
                    /// would end up one level too high.
                    /// </summary>
                    public static string folder { get { return "Ellemex 2020\\Ellemex Toolkit\\Ellemex BurnRights"; } } 
                }
                public static class APPLICATION_id213
                {
                    /// <summary>
                    /// Because this class name repeats in two lines, a reference without the
                    /// product-line class in front cannot tell the two entries apart. The same is
                    /// true of a table keyed only by id. Yet the two resolve to different keys and
                    /// folders.
                    /// </summary>
                    public static string id { get { return "213"; } }
                    /// <summary>
                    /// The same name "EllemexLauncher" carries id 213 here and in the 2019 line,
                    /// but id 202 in the 2018 line. Matching by name alone gives different ids per
                    /// line.
                    /// </summary>
                    public static string name { get { return "EllemexLauncher"; } }
                    /// <summary>
                    /// In this line the Launcher has no "Ellemex 2020" prefix, while the 2019 and
                    /// 2018 entries nest it under their year folder. Do not assume one layout for
                    /// the same application across lines.
                    /// </summary>
                    public static string subkey { get { return "Ellemex Launcher"; } }
                    /// <summary>
                    /// The folder, like the subkey, has no year segment. In this line it sits at
                    /// the same level as the entries shared by all lines, such as
                    /// APPLICATION_id63's folder.
                    /// </summary>
                    public static string folder { get { return "Ellemex Launcher"; } } 
                }
                public static class APPLICATION_id236
                {
                    /// <summary>
                    /// The ids for this entry are 236, 221 and 205 across the 2020, 2019 and 2018
                    /// lines. In each of them, both paths carry the extra level.
                    /// </summary>
                    public static string id { get { return "236"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    /// <summary>
                    /// Both subkey and folder for this application sit under "Ellemex Toolkit",
                    /// unlike BurnRights, where only the folder does.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2020\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                    public static string folder { get { return "Ellemex 2020\\Ellemex Toolkit\\Ellemex RescueAgent"; } } 
                }
                public static class APPLICATION_id235
                {
                    /// <summary>
                    /// The ids here are 235, 220 and 204 across the three lines, and subkey and
                    /// folder are equal in each.
                    /// </summary>
                    public static string id { get { return "235"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return "Ellemex 2020\\Ellemex Recode"; } }
                    public static string folder { get { return "Ellemex 2020\\Ellemex Recode"; } } 
                }
                public static class APPLICATION_id176
                {
                    /// <summary>
                    /// All four strings are the same in the 2020, 2019 and 2018 lines, and the
                    /// subkey has no year segment. Like APPLICATION_id63, this entry maps to one
                    /// key and one folder whichever line is chosen.
                    /// </summary>
                    public static string id { get { return "176"; } }
                    public static string name { get { return "StashimiStubInstaller"; } }
                    /// <summary>
                    /// This entry is not under an Ellemex name; it resolves to
                    /// "Software\Ellemex\Affiliate\stashimi" through REGISTRY_APPLICATIONS. It
                    /// keeps id 176 in every line.
                    /// </summary>
                    public static string subkey { get { return "Affiliate\\stashimi"; } }
                    public static string folder { get { return "Affiliate\\stashimi"; } } 
                }
                public static class APPLICATION_id238
                {
                    /// <summary>
                    /// The ids for this entry run 238, 223 and 208 across the three lines.
                    /// </summary>
                    public static string id { get { return "238"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return "Ellemex 2020\\Ellemex MediaHome"; } }
                    public static string folder { get { return "Ellemex 2020\\Ellemex MediaHome"; } } 
                }
                /// <summary>
                /// The classes are not declared in id order: 240 comes before 239 here, and 330
                /// before 328 further down. Nothing in these constants depends on declaration
                /// order, so an entry has to be found by its class name, not its position.
                /// </summary>
                public static class APPLICATION_id240
                {
                    public static string id { get { return "240"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return "Ellemex 2020\\Ellemex BackItUp"; } }
                    public static string folder { get { return "Ellemex 2020\\Ellemex BackItUp"; } } 
                }
                public static class APPLICATION_id239
                {
                    /// <summary>
                    /// The ids here are 239, 224 and 210 across the three lines, and each subkey
                    /// carries its own line's year segment.
                    /// </summary>
                    public static string id { get { return "239"; } }
                    public static string name { get { return "EllemexDuplicateManager"; } }
                    public static string subkey { get { return "Ellemex 2020\\Ellemex DuplicateManager"; } }
                    public static string folder { get { return "Ellemex 2020\\Ellemex DuplicateManager"; } } 
                }
                /// <summary>
                /// These two entries repeat, value for value, the copies in the 2021 part and in
                /// the 2019 line. Their subkeys have no year segment, and the 2020 and 2019 lines
                /// return the same REGISTRY_APPLICATIONS root, so those two copies resolve to the
                /// same key.
                /// </summary>
                public static class APPLICATION_id225
                {
                    public static string id { get { return "225"; } }
                    public static string name { get { return "DriveSpan"; } }
                    public static string subkey { get { return "DriveSpan"; } }
                    public static string folder { get { return "DriveSpan"; } } 
                }
                public static class APPLICATION_id226
                {
                    public static string id { get { return "226"; } }
                    public static string name { get { return "Ellemex KnowHow PLUS"; } }
                    public static string subkey { get { return "Ellemex KnowHow PLUS"; } }
                    public static string folder { get { return "Ellemex KnowHow PLUS"; } } 
                }
                /// <summary>
                /// From here on the names contain spaces and equal the last segment of the subkey,
                /// unlike the joined names earlier in this line. One name rule does not cover the
                /// whole line.
                /// </summary>
                public static class APPLICATION_id257
                {
                    public static string id { get { return "257"; } }
                    public static string name { get { return "Ellemex DVD Player"; } }
                    public static string subkey { get { return "Ellemex 2020\\Ellemex DVD Player"; } }
                    public static string folder { get { return "Ellemex 2020\\Ellemex DVD Player"; } } 
                }
                /// <summary>
                /// This entry has the year segment in both paths, while the next two entries do
                /// not. Whether an entry is tied to a line has to be read from its own subkey.
                /// </summary>
                public static class APPLICATION_id326
                {
                    public static string id { get { return "326"; } }
                    public static string name { get { return "Ellemex Motion Tracker"; } }
                    public static string subkey { get { return "Ellemex 2020\\Ellemex Motion Tracker"; } }
                    public static string folder { get { return "Ellemex 2020\\Ellemex Motion Tracker"; } } 
                }
                public static class APPLICATION_id330
                {
                    public static string id { get { return "330"; } }
                    public static string name { get { return "Ellemex Screen Recorder"; } }
                    public static string subkey { get { return "Ellemex Screen Recorder"; } }
                    public static string folder { get { return "Ellemex Screen Recorder"; } } 
                }
                /// <summary>
                /// Ids 257, 326, 328 and 330 are declared only in this line. The 2019 and 2018
                /// classes are not partial and contain none of them.
                /// </summary>
                public static class APPLICATION_id328
                {
                    public static string id { get { return "328"; } }
                    public static string name { get { return "Ellemex AI Video Upscaler"; } }
                    public static string subkey { get { return "Ellemex AI Video Upscaler"; } }
                    public static string folder { get { return "Ellemex AI Video Upscaler"; } } 
                }
            }

            /// <summary>
            /// This class mirrors the 2020 line's layout group for group, with the year segment
            /// changed in each path. It is not partial, so the members here are all it has, and it
            /// declares no VL entries.
            /// </summary>
            public static class PRODUCT_LINE_Ellemex2019Suite
            {
                /// <summary>
                /// The id is one below the 2020 line's 1035.
                /// </summary>
                public static string id { get { return "1034"; } }
                public static string name { get { return "Ellemex2019Suite"; } }
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return "Ellemex"; } }
                    public static string CURRENTUSER { get { return "Ellemex"; } }
                    public static string SHARED_FOR_ALL { get { return "Ellemex\\Shared"; } }
                    /// <summary>
                    /// As in the 2020 line, REGISTRY_SHARED_FOR_LINES below is this folder text
                    /// with Software and a separator in front.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return "Ellemex\\Ellemex 2019\\Shared"; } }
                }
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Shared"; } }
                }
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 2019\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 2019\\Shared"; } }
                }
                /// <summary>
                /// The segment inserted before Shared is the same text as this class's name
                /// property, following the 2020 line's pattern.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 2019\\Ellemex2019Suite\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 2019\\Ellemex2019Suite\\Shared"; } }
                }
                public static class REGISTRY_INSTALLATION
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 2019\\Installation"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 2019\\Installation"; } }
                }
                /// <summary>
                /// This is the same root as the 2020 and 2018 lines. Only the year segment inside
                /// each subkey keeps this line's year-prefixed entries apart from theirs.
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
                /// In this line, every subkey that has a year segment uses this line's own year.
                /// None points into another line's year the way APPLICATION_id392's subkey in the
                /// 2020 line does.
                /// </summary>
                public static class APPLICATION_id215
                {
                    public static string id { get { return "215"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    public static string subkey { get { return "Ellemex 2019\\Ellemex Burning ROM"; } }
                    public static string folder { get { return "Ellemex 2019\\Ellemex Burning ROM"; } } 
                }
                public static class APPLICATION_id216
                {
                    public static string id { get { return "216"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return "Ellemex 2019\\Ellemex Express"; } }
                    public static string folder { get { return "Ellemex 2019\\Ellemex Express"; } } 
                }
                public static class APPLICATION_id219
                {
                    public static string id { get { return "219"; } }
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return "Ellemex 2019\\Ellemex Vision"; } }
                    public static string folder { get { return "Ellemex 2019\\Ellemex Vision"; } } 
                }
                public static class APPLICATION_id218
                {
                    public static string id { get { return "218"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return "Ellemex 2019\\Ellemex BurnRights"; } }
                    /// <summary>
                    /// The folder has an extra "Ellemex Toolkit" level that the subkey at 338 does
                    /// not have. Use each value for its own purpose rather than deriving one from
                    /// the other.
                    /// </summary>
                    public static string folder { get { return "Ellemex 2019\\Ellemex Toolkit\\Ellemex BurnRights"; } } 
                }
                public static class APPLICATION_id213
                {
                    /// <summary>
                    /// The class name and id match the 2020 entry, but this subkey and folder carry
                    /// the year segment. The same id 213 therefore resolves to two different keys,
                    /// depending on which line class is used.
                    /// </summary>
                    public static string id { get { return "213"; } }
                    public static string name { get { return "EllemexLauncher"; } }
                    /// <summary>
                    /// In this line the Launcher sits under "Ellemex 2019", which differs from the
                    /// 2020 entry at 153, where it has no year prefix.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 2019\\Ellemex Launcher"; } }
                    public static string folder { get { return "Ellemex 2019\\Ellemex Launcher"; } } 
                }
                public static class APPLICATION_id221
                {
                    public static string id { get { return "221"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    public static string subkey { get { return "Ellemex 2019\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                    public static string folder { get { return "Ellemex 2019\\Ellemex Toolkit\\Ellemex RescueAgent"; } } 
                }
                public static class APPLICATION_id220
                {
                    public static string id { get { return "220"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return "Ellemex 2019\\Ellemex Recode"; } }
                    public static string folder { get { return "Ellemex 2019\\Ellemex Recode"; } } 
                }
                public static class APPLICATION_id176
                {
                    public static string id { get { return "176"; } }
                    public static string name { get { return "StashimiStubInstaller"; } }
                    public static string subkey { get { return "Affiliate\\stashimi"; } }
                    public static string folder { get { return "Affiliate\\stashimi"; } } 
                }
                public static class APPLICATION_id223
                {
                    public static string id { get { return "223"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return "Ellemex 2019\\Ellemex MediaHome"; } }
                    public static string folder { get { return "Ellemex 2019\\Ellemex MediaHome"; } } 
                }
                /// <summary>
                /// This entry gets 212 in this line, one below the Launcher's 213, and is declared
                /// after 223. Ids within a line are neither contiguous nor in declaration order.
                /// </summary>
                public static class APPLICATION_id212
                {
                    public static string id { get { return "212"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return "Ellemex 2019\\Ellemex BackItUp"; } }
                    public static string folder { get { return "Ellemex 2019\\Ellemex BackItUp"; } } 
                }
                public static class APPLICATION_id224
                {
                    public static string id { get { return "224"; } }
                    public static string name { get { return "EllemexDuplicateManager"; } }
                    public static string subkey { get { return "Ellemex 2019\\Ellemex DuplicateManager"; } }
                    public static string folder { get { return "Ellemex 2019\\Ellemex DuplicateManager"; } } 
                }
                /// <summary>
                /// As in the 2020 line, these two entries have no year segment. The 2018 class,
                /// which is not partial, declares neither of them.
                /// </summary>
                public static class APPLICATION_id225
                {
                    public static string id { get { return "225"; } }
                    public static string name { get { return "DriveSpan"; } }
                    public static string subkey { get { return "DriveSpan"; } }
                    public static string folder { get { return "DriveSpan"; } } 
                }
                public static class APPLICATION_id226
                {
                    public static string id { get { return "226"; } }
                    public static string name { get { return "Ellemex KnowHow PLUS"; } }
                    public static string subkey { get { return "Ellemex KnowHow PLUS"; } }
                    public static string folder { get { return "Ellemex KnowHow PLUS"; } } 
                }
            }

            /// <summary>
            /// This class has the same layout as the 2019 class with its own year segment, and it
            /// is not partial. It has no APPLICATION_id225 or APPLICATION_id226, and its Launcher
            /// entry has id 202.
            /// </summary>
            public static class PRODUCT_LINE_Ellemex2018Suite
            {
                /// <summary>
                /// The id continues the descending series 1035, 1034 with 1033.
                /// </summary>
                public static string id { get { return "1033"; } }
                public static string name { get { return "Ellemex2018Suite"; } }
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return "Ellemex"; } }
                    public static string CURRENTUSER { get { return "Ellemex"; } }
                    public static string SHARED_FOR_ALL { get { return "Ellemex\\Shared"; } }
                    /// <summary>
                    /// Here the generation folder gets this line's year segment.
                    /// REGISTRY_SHARED_FOR_LINES below puts Software in front of the same text.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return "Ellemex\\Ellemex 2018\\Shared"; } }
                }
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Shared"; } }
                }
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 2018\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 2018\\Shared"; } }
                }
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 2018\\Ellemex2018Suite\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 2018\\Ellemex2018Suite\\Shared"; } }
                }
                public static class REGISTRY_INSTALLATION
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Ellemex 2018\\Installation"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Ellemex 2018\\Installation"; } }
                }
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
                public static class APPLICATION_id198
                {
                    public static string id { get { return "198"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    public static string subkey { get { return "Ellemex 2018\\Ellemex Burning ROM"; } }
                    public static string folder { get { return "Ellemex 2018\\Ellemex Burning ROM"; } } 
                }
                public static class APPLICATION_id199
                {
                    public static string id { get { return "199"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return "Ellemex 2018\\Ellemex Express"; } }
                    public static string folder { get { return "Ellemex 2018\\Ellemex Express"; } } 
                }
                public static class APPLICATION_id203
                {
                    public static string id { get { return "203"; } }
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return "Ellemex 2018\\Ellemex Vision"; } }
                    public static string folder { get { return "Ellemex 2018\\Ellemex Vision"; } } 
                }
                public static class APPLICATION_id201
                {
                    public static string id { get { return "201"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return "Ellemex 2018\\Ellemex BurnRights"; } }
                    /// <summary>
                    /// The folder has an extra "Ellemex Toolkit" level that the subkey at 502 does
                    /// not have. Subkey and folder must be read separately here.
                    /// </summary>
                    public static string folder { get { return "Ellemex 2018\\Ellemex Toolkit\\Ellemex BurnRights"; } } 
                }
                public static class APPLICATION_id202
                {
                    /// <summary>
                    /// The other year-prefixed entries get a new id in each line. The Launcher is
                    /// different: its 2019 id 213 carries over to the 2020 line, while this line
                    /// gives it 202.
                    /// </summary>
                    public static string id { get { return "202"; } }
                    public static string name { get { return "EllemexLauncher"; } }
                    public static string subkey { get { return "Ellemex 2018\\Ellemex Launcher"; } }
                    public static string folder { get { return "Ellemex 2018\\Ellemex Launcher"; } } 
                }
                public static class APPLICATION_id205
                {
                    public static string id { get { return "205"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    public static string subkey { get { return "Ellemex 2018\\Ellemex Toolkit\\Ellemex RescueAgent"; } }
                    public static string folder { get { return "Ellemex 2018\\Ellemex Toolkit\\Ellemex RescueAgent"; } } 
                }
                public static class APPLICATION_id204
                {
                    public static string id { get { return "204"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return "Ellemex 2018\\Ellemex Recode"; } }
                    public static string folder { get { return "Ellemex 2018\\Ellemex Recode"; } } 
                }
                public static class APPLICATION_id176
                {
                    public static string id { get { return "176"; } }
                    public static string name { get { return "StashimiStubInstaller"; } }
                    public static string subkey { get { return "Affiliate\\stashimi"; } }
                    public static string folder { get { return "Affiliate\\stashimi"; } } 
                }
                public static class APPLICATION_id208
                {
                    public static string id { get { return "208"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return "Ellemex 2018\\Ellemex MediaHome"; } }
                    public static string folder { get { return "Ellemex 2018\\Ellemex MediaHome"; } } 
                }
                public static class APPLICATION_id209
                {
                    public static string id { get { return "209"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    public static string subkey { get { return "Ellemex 2018\\Ellemex BackItUp"; } }
                    public static string folder { get { return "Ellemex 2018\\Ellemex BackItUp"; } } 
                }
                public static class APPLICATION_id210
                {
                    public static string id { get { return "210"; } }
                    public static string name { get { return "EllemexDuplicateManager"; } }
                    public static string subkey { get { return "Ellemex 2018\\Ellemex DuplicateManager"; } }
                    public static string folder { get { return "Ellemex 2018\\Ellemex DuplicateManager"; } } 
                }
            }

            public static partial class PRODUCT_LINE_Ellemex2017Suite
            {
                /// <summary>
                /// This class is partial, so the compiler merges these members with any other
                /// declaration of PRODUCT_LINE_Ellemex2017Suite in the assembly. The part here
                /// supplies the id 1032, the name, the folder roots and the common shared key, and
                /// no application entries.
                /// </summary>
                public static string id { get { return "1032"; } }
                public static string name { get { return "Ellemex2017Suite"; } }
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return "Ellemex"; } }
                    public static string CURRENTUSER { get { return "Ellemex"; } }
                    public static string SHARED_FOR_ALL { get { return "Ellemex\\Shared"; } }
                    /// <summary>
                    /// The folder roots are the same relative names as in the newer lines. Only
                    /// SHARED_FOR_GENERATION carries this line's year segment.
                    /// </summary>
                    public static string SHARED_FOR_GENERATION { get { return "Ellemex\\Ellemex 2017\\Shared"; } }
                }
                /// <summary>
                /// This is identical to REGISTRY_SHARED_FOR_ALL in each newer line, so all four
                /// lines here point at one shared key path.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM { get { return "Software\\Ellemex\\Shared"; } }
                    public static string HKCU { get { return "Software\\Ellemex\\Shared"; } }
                }
            }
        }
    }
}
