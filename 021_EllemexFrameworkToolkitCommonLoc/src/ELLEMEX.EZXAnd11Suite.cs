/*
 * Maps each generation, product line and application of the Ellemex software to the registry key
 * paths and folder paths where it keeps its data, as text fixed at compile time. A caller picks an
 * entry by naming the nested classes in turn, for example
 * GENERATION_id11.PRODUCT_LINE_Ellemex11Suite.APPLICATION_id21.subkey. Registry values are
 * relative to a hive root, application subkeys are relative to a parent key such as their line's
 * REGISTRY_APPLICATIONS, and folder values are relative to a base directory. Line-level classes
 * hold the shared and installation keys, and APPLICATION_ classes hold id, name, subkey and
 * folder. No member takes arguments or calls another, so there is no call order to keep.
 */
namespace Ellemex.Framework.Toolkit.CommonLocationsData
{
    /// <summary>
    /// A top-level class with no access modifier is internal, so everything nested below is
    /// reachable only from this assembly, even where it is declared public. The nesting
    /// ELLEMEX.GENERATION_x.PRODUCT_LINE_y.APPLICATION_z is the lookup path. Every member is a
    /// static getter that returns a fixed string, so nothing here holds state, needs initialising
    /// or can throw.
    /// </summary>
    static partial class ELLEMEX
    {

        /// <summary>
        /// Registry paths for this generation use the segment "Ellemex 10". Application ids here
        /// repeat ids from GENERATION_id11 (4, 5, 6, 12, 87 and others). An application id
        /// therefore identifies an entry only together with its generation and product line.
        /// </summary>
        public static partial class GENERATION_id10
        {
            /// <summary>
            /// The generation id is the bare text "10", while every path of this generation uses
            /// the segment "Ellemex 10". A path built by appending the id, such as
            /// "Software\Ellemex\" plus id, gives "Software\Ellemex\10", which matches no value in
            /// this catalogue. Take paths from the REGISTRY_ and FOLDERS members rather than
            /// building them from ids.
            /// </summary>
            public static string id {
                // Each value comes from a property getter, not a const declaration. None of them
                // can be used where C# requires a constant expression, such as a case label, an
                // attribute argument or a default parameter value. A string literal is interned,
                // so every call returns the same string instance, and == compares the text either
                // way.
                get { return "10"; }
            }

            /// <summary>
            /// For this line FOLDERS sit directly under "Ellemex", with no generation folder.
            /// SHARED_FOR_GENERATION returns the same text as SHARED_FOR_ALL, so the two shared
            /// folders are one folder here.
            /// </summary>
            public static class PRODUCT_LINE_EllemexEZ
            {
                /// <summary>
                /// Line ids are text. Among the lines that declare one, the ids are "1002", "1001",
                /// "2" and "1024", and no two are equal. Compared as strings, "1002" sorts before
                /// "2" because the first characters are '1' and '2'. Parse them first if numeric
                /// order matters.
                /// </summary>
                public static string id {
                    get { return "1002"; }
                }
                /// <summary>
                /// PRODUCT_LINE_EllemexEZ in GENERATION_id11 returns the same name, "EllemexEZ",
                /// but has id "2" and different registry keys. A line is identified by its
                /// generation together with its id; the name alone cannot tell the two apart.
                /// </summary>
                public static string name {
                    get { return "EllemexEZ"; }
                }

                /// <summary>
                /// Folder values are relative: no drive and no leading or trailing separator. They
                /// only mean something when joined under a base directory. For example,
                /// Path.Combine(@"C:\ProgramData", ALLUSERS) gives C:\ProgramData\Ellemex. Keep the
                /// leading separator off: Path.Combine drops the base when the second part is
                /// rooted.
                /// </summary>
                public static class FOLDERS
                {
                    /// <summary>
                    /// ALLUSERS and CURRENTUSER return the same text. The all-users and per-user
                    /// folders of this line therefore differ only in the base directory a caller
                    /// puts in front of them.
                    /// </summary>
                    public static string ALLUSERS {
                        get { return "Ellemex"; }
                    }
                    public static string CURRENTUSER {
                        get { return "Ellemex"; }
                    }
                    public static string SHARED_FOR_ALL {
                        // SHARED_FOR_ALL is ALLUSERS plus "\Shared", so the shared folder lies
                        // inside this line's own folder. An application folder named "Shared"
                        // joined under ALLUSERS would be that same folder. The one application
                        // folder here, "Kwik Media", does not clash.
                        get { return "Ellemex\\Shared"; }
                    }
                    public static string SHARED_FOR_GENERATION {
                        get { return "Ellemex\\Shared"; }
                    }
                }

                /// <summary>
                /// Registry values begin with "Software" and carry no hive. Each REGISTRY_ class in
                /// this catalogue returns identical text from HKLM and HKCU, so the hive a path
                /// refers to depends only on the root key it is opened under.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM {
                        // The all-shared key is one level below "Software\Ellemex". All four lines
                        // that declare REGISTRY_SHARED_FOR_ALL, in both generations, return this
                        // same text, so every one of them reads and writes one key.
                        get { return "Software\\Ellemex\\Shared"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\Shared"; }
                    }
                }

                /// <summary>
                /// This line-level shared key is one level below the generation key
                /// "Software\Ellemex\Ellemex 10". Both lines of this generation return the same
                /// text.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM {
                        get { return "Software\\Ellemex\\Ellemex 10\\Shared"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\Ellemex 10\\Shared"; }
                    }
                }

                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    public static string HKLM {
                        // The path holds the other line's name, "EllemexX", and equals
                        // REGISTRY_SHARED_FOR_APPLICATIONS.HKLM of PRODUCT_LINE_EllemexX. Values
                        // written through either line of this generation land in the one key
                        // "Software\Ellemex\Ellemex 10\EllemexX\Shared".
                        get { return "Software\\Ellemex\\Ellemex 10\\EllemexX\\Shared"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\Ellemex 10\\EllemexX\\Shared"; }
                    }
                }

                public static class REGISTRY_INSTALLATION
                {
                    public static string HKLM {
                        // The installation key is a direct child of the REGISTRY_APPLICATIONS key:
                        // "Software\Ellemex\Ellemex 10" plus "\Installation", beside the
                        // application subkeys. An application subkey of "Installation" or "Shared"
                        // would fall on the same key as a line-level value. No subkey of this
                        // generation has either text.
                        get { return "Software\\Ellemex\\Ellemex 10\\Installation"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\Ellemex 10\\Installation"; }
                    }
                }

                public static class REGISTRY_APPLICATIONS
                {
                    public static string HKLM {
                        // Application subkeys are relative to this key. For id87 the result is
                        // "Software\Ellemex\Ellemex 10" plus "\" plus "Ellemex MediaHub". A caller
                        // that lists the children of this key would see, where they exist,
                        // "Installation", "Shared" and "EllemexX" beside the application keys. The
                        // list of children is therefore not the list of applications.
                        get { return "Software\\Ellemex\\Ellemex 10"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\Ellemex 10"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id87
                {
                    /// <summary>
                    /// This entry has the same id, name and subkey as APPLICATION_id87 in
                    /// PRODUCT_LINE_EllemexX, and the two lines share a parent key. Both therefore
                    /// resolve to "Software\Ellemex\Ellemex 10\Ellemex MediaHub". Only the folder
                    /// differs: "Kwik Media" here, "Ellemex MediaHub" there. Id and name alone do
                    /// not fix the folder; the product line does.
                    /// </summary>
                    public static string id {
                        get { return "87"; }
                    }
                    public static string name {
                        get { return "EllemexMediaHub"; }
                    }
                    public static string subkey {
                        get { return "Ellemex MediaHub"; }
                    }
                    public static string folder {
                        // Both EZ lines declare id87 with folder "Kwik Media", and both their
                        // FOLDERS.ALLUSERS values are "Ellemex". If application folders are joined
                        // under ALLUSERS, the two generations use one folder, "Ellemex\Kwik
                        // Media", while their registry keys stay apart.
                        get { return "Kwik Media"; }
                    }
                }
            }

            /// <summary>
            /// Unlike the EZ line, this line adds a generation level to its folders
            /// ("Ellemex\Ellemex 10"). Its registry keys are the same as the EZ line's.
            /// </summary>
            public static partial class PRODUCT_LINE_EllemexX
            {
                public static string id { 
                    get { return "1001"; }
                }
                public static string name {
                    // The text "EllemexX" is repeated as a path segment in the
                    // REGISTRY_SHARED_FOR_APPLICATIONS values of both lines of this generation.
                    // Those are separate literals, so changing this name leaves those paths as
                    // they are, and the reverse.
                    get { return "EllemexX"; }
                }

                public static class FOLDERS
                {
                    public static string ALLUSERS {
                        // ALLUSERS is two levels deep and lies inside "Ellemex", which is the EZ
                        // line's whole ALLUSERS folder. A recursive delete of the EZ line's folder
                        // under the same base would also remove this line's folders and
                        // "Ellemex\Shared". Deleting this line's folder leaves the EZ line's
                        // folder in place.
                        get { return "Ellemex\\Ellemex 10"; }
                    }
                    public static string CURRENTUSER {
                        get { return "Ellemex\\Ellemex 10"; }
                    }
                    /// <summary>
                    /// SHARED_FOR_ALL is "Ellemex\Shared" in every line of every generation shown.
                    /// SHARED_FOR_GENERATION is the line's generation folder plus "\Shared".
                    /// </summary>
                    public static string SHARED_FOR_ALL {
                        get { return "Ellemex\\Shared"; }
                    }
                    public static string SHARED_FOR_GENERATION {
                        // Joined under the same base as ALLUSERS, SHARED_FOR_GENERATION is a
                        // sibling of this line's application folders. No application folder in
                        // this line is "Shared", which keeps them apart, and a new entry must not
                        // use that text.
                        get { return "Ellemex\\Ellemex 10\\Shared"; }
                    }
                }

                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM {
                        get { return "Software\\Ellemex\\Shared"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\Shared"; }
                    }
                }

                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM {
                        get { return "Software\\Ellemex\\Ellemex 10\\Shared"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\Ellemex 10\\Shared"; }
                    }
                }

                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    public static string HKLM {
                        // This is the generation key "Software\Ellemex\Ellemex 10", then the line
                        // name "EllemexX", then "Shared". The line key without "\Shared" is not
                        // given as a value of its own.
                        get { return "Software\\Ellemex\\Ellemex 10\\EllemexX\\Shared"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\Ellemex 10\\EllemexX\\Shared"; }
                    }
                }

                public static class REGISTRY_INSTALLATION
                {
                    public static string HKLM {
                        get { return "Software\\Ellemex\\Ellemex 10\\Installation"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\Ellemex 10\\Installation"; }
                    }
                }

                public static class REGISTRY_APPLICATIONS
                {
                    public static string HKLM {
                        get { return "Software\\Ellemex\\Ellemex 10"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\Ellemex 10"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id4
                {
                    /// <summary>
                    /// Entries in this line share one shape: id as text, name without spaces, and
                    /// subkey and folder as relative paths. Joined under
                    /// REGISTRY_APPLICATIONS.HKLM, this entry's key is "Software\Ellemex\Ellemex
                    /// 10\Ellemex Burning ROM".
                    /// </summary>
                    public static string id {
                        get { return "4"; }
                    }
                    public static string name {
                        // For most entries the name is the last segment of the subkey with spaces
                        // removed: "Ellemex Burning ROM" gives "EllemexBurningROM". In this line
                        // the rule fails for ids 16, 50, 63 and 77 and for
                        // APPLICATION_EllemexMediaHome and APPLICATION_CalmeVan. Read name and
                        // subkey from their own properties rather than deriving one from the
                        // other.
                        get { return "EllemexBurningROM"; }
                    }
                    public static string subkey {
                        // The subkey is a single segment, so the key sits directly under the
                        // applications key. Compare id20, whose two segments put its key one level
                        // deeper.
                        get { return "Ellemex Burning ROM"; }
                    }
                    public static string folder {
                        get { return "Ellemex Burning ROM"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id5
                {
                    public static string id {
                        get { return "5"; }
                    }
                    public static string name {
                        // The name "EllemexCoverDesigner" belongs to id5 here and in
                        // PRODUCT_LINE_Ellemex11Suite, and to id128 in
                        // PRODUCT_LINE_Ellemex12Suite. Several other names follow the same
                        // pattern, so a name leads to an id only within one line.
                        get { return "EllemexCoverDesigner"; }
                    }
                    public static string subkey {
                        get { return "Ellemex CoverDesigner"; }
                    }
                    public static string folder {
                        get { return "Ellemex CoverDesigner"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id6
                {
                    public static string id {
                        get { return "6"; }
                    }
                    public static string name {
                        get { return "EllemexExpress"; }
                    }
                    public static string subkey {
                        get { return "Ellemex Express"; }
                    }
                    public static string folder {
                        get { return "Ellemex Express"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id12
                {
                    public static string id {
                        get { return "12"; }
                    }
                    public static string name {
                        get { return "EllemexRecode"; }
                    }
                    public static string subkey {
                        get { return "Ellemex Recode"; }
                    }
                    public static string folder {
                        get { return "Ellemex Recode"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id13
                {
                    /// <summary>
                    /// No other line of this catalogue declares id13 or the name "EllemexShowTime",
                    /// so this entry has no counterpart in generation 11 to match against.
                    /// </summary>
                    public static string id {
                        get { return "13"; }
                    }
                    public static string name {
                        get { return "EllemexShowTime"; }
                    }
                    public static string subkey {
                        get { return "Ellemex ShowTime"; }
                    }
                    public static string folder {
                        get { return "Ellemex ShowTime"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id14
                {
                    public static string id {
                        get { return "14"; }
                    }
                    public static string name {
                        get { return "EllemexSoundTrax"; }
                    }
                    public static string subkey {
                        get { return "Ellemex SoundTrax"; }
                    }
                    public static string folder {
                        get { return "Ellemex SoundTrax"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id15
                {
                    public static string id {
                        get { return "15"; }
                    }
                    public static string name {
                        get { return "EllemexStartSmart"; }
                    }
                    public static string subkey {
                        get { return "Ellemex StartSmart"; }
                    }
                    public static string folder {
                        get { return "Ellemex StartSmart"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id16
                {
                    public static string id {
                        get { return "16"; }
                    }
                    public static string name {
                        // The name "SelleVan" shares no text with the subkey "Ellemex Vision", so
                        // neither can be derived from the other. The same name, subkey and folder
                        // recur as id16 in PRODUCT_LINE_Ellemex11Suite. In
                        // PRODUCT_LINE_Ellemex12Suite they recur as id130, with the "Ellemex 12\"
                        // prefix.
                        get { return "SelleVan"; }
                    }
                    public static string subkey {
                        get { return "Ellemex Vision"; }
                    }
                    public static string folder {
                        get { return "Ellemex Vision"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id17
                {
                    public static string id {
                        get { return "17"; }
                    }
                    public static string name {
                        get { return "EllemexWaveEditor"; }
                    }
                    public static string subkey {
                        get { return "Ellemex WaveEditor"; }
                    }
                    public static string folder {
                        get { return "Ellemex WaveEditor"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id20
                {
                    public static string id {
                        get { return "20"; }
                    }
                    public static string name {
                        get { return "EllemexInfoTool"; }
                    }
                    public static string subkey {
                        // The subkey has two segments, so the key sits one level below "Ellemex
                        // Toolkit": "Software\Ellemex\Ellemex 10\Ellemex Toolkit\Ellemex
                        // InfoTool". In this line ids 20, 21 and 57 and
                        // APPLICATION_EllemexImageDrive share that parent key, so
                        // RegistryKey.DeleteSubKeyTree on it removes all four application keys.
                        // RegistryKey.OpenSubKey returns null when a level is absent, while
                        // CreateSubKey creates the missing intermediate key.
                        get { return "Ellemex Toolkit\\Ellemex InfoTool"; }
                    }
                    public static string folder {
                        get { return "Ellemex Toolkit\\Ellemex InfoTool"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id21
                {
                    public static string id {
                        get { return "21"; }
                    }
                    public static string name {
                        get { return "EllemexRescueAgent"; }
                    }
                    public static string subkey {
                        // This entry, id21 in PRODUCT_LINE_Ellemex11Suite and id132 in
                        // PRODUCT_LINE_Ellemex12Suite all end in "Ellemex Toolkit\Ellemex
                        // RescueAgent". Only the parent key, or the "Ellemex 12\" prefix, tells
                        // them apart.
                        get { return "Ellemex Toolkit\\Ellemex RescueAgent"; }
                    }
                    public static string folder {
                        get { return "Ellemex Toolkit\\Ellemex RescueAgent"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id22
                {
                    public static string id {
                        get { return "22"; }
                    }
                    public static string name {
                        get { return "EllemexBurnRights"; }
                    }
                    /// <summary>
                    /// For this entry subkey and folder differ. The registry key "Ellemex
                    /// BurnRights" sits directly under the applications key, while the folder is
                    /// nested under "Ellemex Toolkit". Use each value only for its own purpose.
                    /// </summary>
                    public static string subkey {
                        get { return "Ellemex BurnRights"; }
                    }
                    public static string folder {
                        get { return "Ellemex Toolkit\\Ellemex BurnRights"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id50
                {
                    public static string id {
                        get { return "50"; }
                    }
                    public static string name {
                        // The name has "Disc" where the subkey does not. A subkey rebuilt from the
                        // name, "Ellemex DiscCopyGadget", would point to a different key than
                        // "Ellemex CopyGadget". The same mismatch appears for id50 in
                        // PRODUCT_LINE_Ellemex11Suite.
                        get { return "EllemexDiscCopyGadget"; }
                    }
                    public static string subkey {
                        get { return "Ellemex CopyGadget"; }
                    }
                    public static string folder {
                        get { return "Ellemex CopyGadget"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id56
                {
                    public static string id {
                        get { return "56"; }
                    }
                    public static string name {
                        get { return "EllemexTest"; }
                    }
                    public static string subkey {
                        get { return "Ellemex Test"; }
                    }
                    public static string folder {
                        get { return "Ellemex Test"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id57
                {
                    public static string id {
                        get { return "57"; }
                    }
                    public static string name {
                        get { return "EllemexDiscSpeed"; }
                    }
                    public static string subkey {
                        // Like id20 and id21, this entry nests under "Ellemex Toolkit" in both
                        // subkey and folder. No other line here declares id57.
                        get { return "Ellemex Toolkit\\Ellemex DiscSpeed"; }
                    }
                    public static string folder {
                        get { return "Ellemex Toolkit\\Ellemex DiscSpeed"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id63
                {
                    public static string id {
                        get { return "63"; }
                    }
                    public static string name {
                        get { return "EllemexControlCenter"; }
                    }
                    public static string subkey {
                        // The subkey and folder end in " 5" here. APPLICATION_id63 in
                        // GENERATION_id11 uses "Ellemex ControlCenter" without it. The same id
                        // maps to a different key and folder in each generation.
                        get { return "Ellemex ControlCenter 5"; }
                    }
                    public static string folder {
                        get { return "Ellemex ControlCenter 5"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id71
                {
                    public static string id {
                        get { return "71"; }
                    }
                    public static string name {
                        get { return "EllemexLive"; }
                    }
                    public static string subkey {
                        // The key "Ellemex Live" and id74's "Ellemex Live Gadget" are siblings,
                        // not parent and child, because the space is part of one segment name. A
                        // test such as StartsWith("Ellemex Live") matches both, so compare the
                        // whole subkey text to tell them apart.
                        get { return "Ellemex Live"; }
                    }
                    public static string folder {
                        get { return "Ellemex Live"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id74
                {
                    public static string id {
                        get { return "74"; }
                    }
                    public static string name {
                        get { return "EllemexLiveGadget"; }
                    }
                    public static string subkey {
                        get { return "Ellemex Live Gadget"; }
                    }
                    public static string folder {
                        get { return "Ellemex Live Gadget"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id77
                {
                    public static string id {
                        get { return "77"; }
                    }
                    public static string name {
                        // The name "EllemexBackItUp5" does not match the subkey or folder "Ellemex
                        // BackItUp". In GENERATION_id11 that same subkey and folder text belongs
                        // to id "3", named "EllemexBackItUp". Matching across generations by
                        // subkey text links 77 and 3; matching by id or name does not.
                        get { return "EllemexBackItUp5"; }
                    }
                    public static string subkey {
                        get { return "Ellemex BackItUp"; }
                    }
                    public static string folder {
                        get { return "Ellemex BackItUp"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id87
                {
                    /// <summary>
                    /// This entry resolves to the same registry key as APPLICATION_id87 in
                    /// PRODUCT_LINE_EllemexEZ above: same parent key, same subkey. Its folder is
                    /// different.
                    /// </summary>
                    public static string id {
                        get { return "87"; }
                    }
                    public static string name {
                        get { return "EllemexMediaHub"; }
                    }
                    public static string subkey {
                        get { return "Ellemex MediaHub"; }
                    }
                    public static string folder {
                        get { return "Ellemex MediaHub"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id101
                {
                    public static string id {
                        get { return "101"; }
                    }
                    public static string name {
                        // Names of three entries in this line start with "EllemexBurn": id4, id22
                        // and this one. Their subkeys "Ellemex Burning ROM", "Ellemex BurnRights"
                        // and "Ellemex BurnLite" are three separate single-segment keys under the
                        // applications key. A prefix match on the name would select all three.
                        get { return "EllemexBurnLite"; }
                    }
                    public static string subkey {
                        get { return "Ellemex BurnLite"; }
                    }
                    public static string folder {
                        get { return "Ellemex BurnLite"; }
                    }
                }
                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id114
                {
                    public static string id
                    {
                        get { return "114"; }
                    }
                    public static string name
                    {
                        get
                        {
                            // This entry and id117 are the only ones in this line whose subkey and
                            // folder do not begin with "Ellemex". Their keys still sit directly
                            // under "Software\Ellemex\Ellemex 10", so a filter on that prefix
                            // misses both.
                            return "TorritixMobileSync";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Torritix Mobile Sync";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Torritix Mobile Sync";
                           }
                    }
                }
                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id115
                {
                    public static string id
                    {
                        get { return "115"; }
                    }
                    public static string name
                    {
                        get
                        {
                            // The subkey "Ellemex MediaHub Lite" extends id87's "Ellemex MediaHub"
                            // by one word, yet it is a separate key beside it, not below it.
                            // Deleting id87's key leaves this one in place, while a prefix match
                            // on "Ellemex MediaHub" catches both.
                            return "EllemexMediaHubLite";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex MediaHub Lite";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex MediaHub Lite";
                           }
                    }
                }
                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id116
                {
                    public static string id
                    {
                        get { return "116"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexMobileSync";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            // The subkeys of id116 and id114 differ only in their first word, and
                            // both sit directly under the same applications key, so each entry
                            // reads and writes its own key.
                            return "Ellemex Mobile Sync";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex Mobile Sync";
                           }
                    }
                }
                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id117
                {
                    public static string id
                    {
                        get { return "117"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "TorritixSyncUP";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Torritix SyncUP";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Torritix SyncUP";
                           }
                    }
                }
                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_EllemexImageDrive
                {
                    /// <summary>
                    /// With no id property, this entry can be reached only through its class name;
                    /// there is no id value to compare. Its subkey and folder nest under "Ellemex
                    /// Toolkit", like those of id20, id21 and id57.
                    /// </summary>
                    public static string name
                    {
                        get
                        {
                            return "EllemexImageDrive";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex Toolkit\\Ellemex ImageDrive";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex Toolkit\\Ellemex ImageDrive";
                           }
                    }
                }
                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_EllemexMediaHome
                {
                    /// <summary>
                    /// This entry also has no id. Its subkey and folder end in " 5" while its name
                    /// does not, the same pattern as id63 in this line. "Ellemex MediaHome 5" is a
                    /// different key from id87's "Ellemex MediaHub".
                    /// </summary>
                    public static string name
                    {
                        get
                        {
                            return "EllemexMediaHome";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex MediaHome 5";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex MediaHome 5";
                           }
                    }
                }
                ////////////////////////////////////////////////////////////////////////////
                public static partial class APPLICATION_CalmeVan
                {
                    /// <summary>
                    /// This part of the partial class declares only name and subkey. The name
                    /// "CalmeVan" shares no text with the subkey "Ellemex PhotoSnap", so the subkey
                    /// must be read from its own property.
                    /// </summary>
                    public static string name
                    {
                        get
                        {
                            return "CalmeVan";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex PhotoSnap";
                        }
                    }
                }
            }
        }

        ///////////////////////////////////////////////////////////////////////
        public static partial class GENERATION_id11
        {
            /// <summary>
            /// Line id "2". The registry paths of this line carry no generation segment, only
            /// "Software\Ellemex\EllemexEZ". The enclosing generation class declares no id
            /// property, unlike GENERATION_id10.
            /// </summary>
            public static class PRODUCT_LINE_EllemexEZ
            {
                public static string id {
                    // The FOLDERS values of this line are the same text as those of the EZ line in
                    // GENERATION_id10, while its registry keys sit under
                    // "Software\Ellemex\EllemexEZ" instead of "Software\Ellemex\Ellemex 10". The
                    // two EZ lines therefore share folders but not registry keys.
                    get { return "2"; }
                }
                public static string name {
                    get { return "EllemexEZ"; }
                }

                public static class FOLDERS
                {
                    public static string ALLUSERS {
                        get { return "Ellemex"; }
                    }
                    public static string CURRENTUSER {
                        get { return "Ellemex"; }
                    }
                    public static string SHARED_FOR_ALL {
                        get { return "Ellemex\\Shared"; }
                    }
                    public static string SHARED_FOR_GENERATION {
                        get { return "Ellemex\\Shared"; }
                    }
                }

                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM {
                        get { return "Software\\Ellemex\\Shared"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\Shared"; }
                    }
                }

                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM {
                        // Here the line-shared key is the same key as REGISTRY_SHARED_FOR_ALL,
                        // "Software\Ellemex\Shared". Anything this line stores as line-shared is
                        // visible to every line that reads the all-shared key.
                        get { return "Software\\Ellemex\\Shared"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\Shared"; }
                    }
                }

                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    public static string HKLM {
                        // The shared-for-applications key is a child of the line key. It sits
                        // beside the application subkeys "Kwik Media" and "Kwik Media Client" and
                        // beside "Installation".
                        get { return "Software\\Ellemex\\EllemexEZ\\Shared"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\EllemexEZ\\Shared"; }
                    }
                }

                public static class REGISTRY_INSTALLATION
                {
                    public static string HKLM {
                        get { return "Software\\Ellemex\\EllemexEZ\\Installation"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\EllemexEZ\\Installation"; }
                    }
                }

                public static class REGISTRY_APPLICATIONS
                {
                    public static string HKLM {
                        // With APPLICATION_id87.subkey this gives "Software\Ellemex\EllemexEZ\Kwik
                        // Media". With id144 it gives "Software\Ellemex\EllemexEZ\Kwik Media
                        // Client", a separate key and not a child.
                        get { return "Software\\Ellemex\\EllemexEZ"; }
                    }
                    public static string HKCU {
                        get { return "Software\\Ellemex\\EllemexEZ"; }
                    }
                }

                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id87
                {
                    /// <summary>
                    /// Id 87 is named "KwikMedia" here but "EllemexMediaHub" in the other lines. An
                    /// id maps to a name only within one line.
                    /// </summary>
                    public static string id {
                        get { return "87"; }
                    }
                    public static string name {
                        get { return "KwikMedia"; }
                    }
                    public static string subkey {
                        get { return "Kwik Media"; }
                    }
                    public static string folder {
                        get { return "Kwik Media"; }
                    }
                }
                ////////////////////////////////////////////////////////////////////////////
                public static class APPLICATION_id144
                {
                    public static string id {
                        get { return "144"; }
                    }
                    public static string name {
                        get { return "KwikMediaClient"; }
                    }
                    public static string subkey {
                        get { return "Kwik Media Client"; }
                    }
                    public static string folder {
                        get { return "Kwik Media Client"; }
                    }
                }

            }

            /// <summary>
            /// Line id "1024". Registry paths sit under "Software\Ellemex\Ellemex 11". The
            /// shared-for-applications key uses the line name "Ellemex11Suite" as a path segment,
            /// just as the generation 10 line uses "EllemexX".
            /// </summary>
            public static class PRODUCT_LINE_Ellemex11Suite
            {
                public static string id
                {
                	get
                	{
                		return "1024";
                	}
                }
                public static string name
                {
                	get
                	{
                		// The name "Ellemex11Suite" is repeated as a path segment in
                		// REGISTRY_SHARED_FOR_APPLICATIONS. Name and path are separate literals,
                		// so editing one leaves the other unchanged, and they have to be kept in
                		// step by hand.
                		return "Ellemex11Suite";
                	}
                }

                /// <summary>
                /// The folders add a generation level ("Ellemex\Ellemex 11"), in the same pattern
                /// as PRODUCT_LINE_EllemexX uses "Ellemex\Ellemex 10".
                /// </summary>
                public static class FOLDERS
                {
                	public static string ALLUSERS
                	{
                		get
                		{
                			// ALLUSERS lies beside PRODUCT_LINE_EllemexX's "Ellemex\Ellemex 10"
                			// inside the common "Ellemex" folder. If application folders are
                			// joined under ALLUSERS, id4 gives "Ellemex\Ellemex 10\Ellemex Burning
                			// ROM" in generation 10 and "Ellemex\Ellemex 11\Ellemex Burning ROM"
                			// here, so the two generations keep separate folders.
                			return "Ellemex\\Ellemex 11";
                		}
                	}


                	public static string CURRENTUSER
                	{
                		get
                		{
                			return "Ellemex\\Ellemex 11";
                		}
                	}
                	public static string SHARED_FOR_ALL
                	{
                		get
                		{
                			return "Ellemex\\Shared";
                		}
                	}
                	public static string SHARED_FOR_GENERATION
                	{
                		get
                		{
                			// Each generation has its own SHARED_FOR_GENERATION folder,
                			// "Ellemex\Ellemex 10\Shared" or "Ellemex\Ellemex 11\Shared", while
                			// SHARED_FOR_ALL is one folder for every line. No application folder
                			// in this line is "Shared", so none of them falls on this folder.
                			return "Ellemex\\Ellemex 11\\Shared";
                		}
                	}
                }

                public static class REGISTRY_SHARED_FOR_ALL
                {
                	public static string HKLM
                	{
                		get
                		{
                			return "Software\\Ellemex\\Shared";
                		}
                	}
                	public static string HKCU
                	{
                		get
                		{
                			return "Software\\Ellemex\\Shared";
                		}
                	}
                }

                public static class REGISTRY_SHARED_FOR_LINES
                {
                	public static string HKLM
                	{
                		get
                		{
                			// The line-shared key is a child of the generation key and sits beside
                			// the application subkeys and "Installation". It is the generation 11
                			// counterpart of "Software\Ellemex\Ellemex 10\Shared".
                			return "Software\\Ellemex\\Ellemex 11\\Shared";
                		}
                	}
                	public static string HKCU
                	{
                		get
                		{
                			return "Software\\Ellemex\\Ellemex 11\\Shared";
                		}
                	}
                }

                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                	public static string HKLM
                	{
                		get
                		{
                			// This is "Software\Ellemex\Ellemex 11", then "Ellemex11Suite", then
                			// "Shared".
                			return "Software\\Ellemex\\Ellemex 11\\Ellemex11Suite\\Shared";
                		}
                	}
                	public static string HKCU
                	{
                		get
                		{
                			return "Software\\Ellemex\\Ellemex 11\\Ellemex11Suite\\Shared";
                		}
                	}
                }

                public static class REGISTRY_INSTALLATION
                {
                	public static string HKLM
                	{
                		get
                		{
                			return "Software\\Ellemex\\Ellemex 11\\Installation";
                		}
                	}
                	public static string HKCU
                	{
                		get
                		{
                			return "Software\\Ellemex\\Ellemex 11\\Installation";
                		}
                	}
                }

                public static class REGISTRY_APPLICATIONS
                {
                	public static string HKLM
                	{
                		get
                		{
                			// Application subkeys are relative to this key. For id124 the result
                			// is "Software\Ellemex\Ellemex 11\Ellemex Welcome". For id21 it is
                			// "Software\Ellemex\Ellemex 11\Ellemex Toolkit\Ellemex RescueAgent",
                			// three levels below "Software\Ellemex".
                			return "Software\\Ellemex\\Ellemex 11";
                		}
                	}
                	public static string HKCU
                	{
                		get
                		{
                			return "Software\\Ellemex\\Ellemex 11";
                		}
                	}
                }


                // Applications
                public static class APPLICATION_id3
                {
                    /// <summary>
                    /// Applications in this line have subkeys directly under
                    /// "Software\Ellemex\Ellemex 11", for example "Software\Ellemex\Ellemex
                    /// 11\Ellemex BackItUp". APPLICATION_id77 in GENERATION_id10 has the same
                    /// subkey text under "Ellemex 10", so the two keys stay apart.
                    /// </summary>
                    public static string id
                    {
                        get { return "3"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexBackItUp";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex BackItUp";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex BackItUp";
                           }
                    }
                }
                public static class APPLICATION_id4
                {
                    public static string id
                    {
                        // The name "EllemexBurningROM" is on id4 here and on APPLICATION_id127 in
                        // PRODUCT_LINE_Ellemex12Suite, whose subkey adds the "Ellemex 12\" prefix
                        // to the same text.
                        get { return "4"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexBurningROM";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex Burning ROM";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex Burning ROM";
                           }
                    }
                }
                public static class APPLICATION_id5
                {
                    public static string id
                    {
                        get { return "5"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexCoverDesigner";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex CoverDesigner";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex CoverDesigner";
                           }
                    }
                }
                public static class APPLICATION_id6
                {
                    public static string id
                    {
                        get { return "6"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexExpress";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex Express";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex Express";
                           }
                    }
                }

                public static class APPLICATION_id12
                {
                    public static string id
                    {
                        // "EllemexRecode" is id12 here and in PRODUCT_LINE_EllemexX, but id131 in
                        // PRODUCT_LINE_Ellemex12Suite. Matching across the three lines has to go
                        // by name or subkey text, not by id.
                        get { return "12"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexRecode";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex Recode";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex Recode";
                           }
                    }
                }
                public static class APPLICATION_id14
                {
                    public static string id
                    {
                        get { return "14"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexSoundTrax";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex SoundTrax";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex SoundTrax";
                           }
                    }
                }
                public static class APPLICATION_id15
                {
                    public static string id
                    {
                        // id15 keeps the same id, name, subkey and folder in PRODUCT_LINE_EllemexX
                        // of GENERATION_id10. Only the generation segment of the parent key and of
                        // the line folder separates the two.
                        get { return "15"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexStartSmart";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex StartSmart";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex StartSmart";
                           }
                    }
                }
                public static class APPLICATION_id16
                {
                    public static string id
                    {
                        get { return "16"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "SelleVan";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex Vision";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex Vision";
                           }
                    }
                }
                public static class APPLICATION_id17
                {
                    public static string id
                    {
                        get { return "17"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexWaveEditor";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex WaveEditor";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex WaveEditor";
                           }
                    }
                }
                public static class APPLICATION_id21
                {
                    public static string id
                    {
                        get { return "21"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexRescueAgent";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            // The verbatim string @"Ellemex Toolkit\Ellemex RescueAgent" holds
                            // exactly the same characters as "Ellemex Toolkit\\Ellemex
                            // RescueAgent" in the regular literals above. When editing, use one
                            // backslash inside @"..." and two inside "...". A single backslash
                            // before a letter in a regular literal, such as "\I", is an
                            // unrecognised escape and does not compile.
                            return @"Ellemex Toolkit\Ellemex RescueAgent";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return @"Ellemex Toolkit\Ellemex RescueAgent";
                           }
                    }
                }
                public static class APPLICATION_id22
                {
                    public static string id
                    {
                        get { return "22"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexBurnRights";
                        }
                    }
                    /// <summary>
                    /// As with id22 in GENERATION_id10, the registry key is "Ellemex BurnRights"
                    /// directly under the applications key, while the folder below is nested under
                    /// "Ellemex Toolkit".
                    /// </summary>
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex BurnRights";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return @"Ellemex Toolkit\Ellemex BurnRights";
                           }
                    }
                }

                public static class APPLICATION_id50
                {
                    public static string id
                    {
                        // As in GENERATION_id10, the name carries "Disc" while the subkey and
                        // folder do not.
                        get { return "50"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexDiscCopyGadget";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex CopyGadget";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex CopyGadget";
                           }
                    }
                }
                public static class APPLICATION_id56
                {
                    public static string id
                    {
                        get { return "56"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexTest";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            return "Ellemex Test";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex Test";
                           }
                    }
                }

                public static class APPLICATION_id61
                {
                    public static string id
                    {
                        // No other line here declares id61 or "EllemexLicense". Its key is
                        // "Software\Ellemex\Ellemex 11\Ellemex License".
                        get {
                            return "61";
                        }
                    }
                    public static string name {
                        get {
                            return "EllemexLicense";
                        }
                    }
                    public static string subkey {
                        get {
                            return "Ellemex License";
                        }
                    }
                    public static string folder {
                        get
                        {
                            return "Ellemex License";
                        }
                    }
                }

                public static class APPLICATION_id63
                {
                    public static string id
                    {
                        get { return "63"; }
                    }
                    public static string name
                    {
                        get
                        {
                            return "EllemexControlCenter";
                        }
                    }
                    public static string subkey
                    {
                        get
                        {
                            // Unlike APPLICATION_id63 in GENERATION_id10, there is no " 5" suffix
                            // here, so the key is "Software\Ellemex\Ellemex 11\Ellemex
                            // ControlCenter".
                            return "Ellemex ControlCenter";
                        }
                    }
                    public static string folder
                    {
                           get
                           {
                               return "Ellemex ControlCenter";
                           }
                    }
                }

                public static class APPLICATION_id75
                {
                    public static string id {
                        // Like id61, id75 is declared in no other line. Its subkey is a single
                        // segment, so its key sits directly under "Software\Ellemex\Ellemex 11".
                        get {
                            return "75";
                        }
                    }
                    public static string name {
                        get {
                            return "EllemexAskToolbar";
                        }
                    }
                    public static string subkey {
                        get {
                            return "Ellemex Ask Toolbar";
                        }
                    }
                    public static string folder {
                        get {
                            return "Ellemex Ask Toolbar";
                        }
                    }
                }

                public static class APPLICATION_id87
                {
                    public static string id {
                        get { return "87"; }
                    }
                    /// <summary>
                    /// Same id and name as id87 in PRODUCT_LINE_EllemexX of GENERATION_id10, but
                    /// the key lives under "Ellemex 11", so the two installations keep separate
                    /// registry keys.
                    /// </summary>
                    public static string name {
                        get { return "EllemexMediaHub"; }
                    }
                    public static string subkey {
                        get { return "Ellemex MediaHub"; }
                    }
                    public static string folder {
                        get { return "Ellemex MediaHub"; }
                    }
                }
                public static class APPLICATION_id99
                {
                    public static string id {
                        get { return "99"; }
                    }
                    /// <summary>
                    /// Name, subkey and folder are the same text and carry no "Ellemex " prefix,
                    /// unlike the other entries of this line. Code that filters subkeys by that
                    /// prefix skips this one.
                    /// </summary>
                    public static string name {
                        get { return "BDCore"; }
                    }
                    public static string subkey {
                        get { return "BDCore"; }
                    }
                    public static string folder {
                        get { return "BDCore"; }
                    }
                }
                /// <summary>
                /// The same name, "WelcomeToEllemex", appears as id "133" in
                /// PRODUCT_LINE_Ellemex12Suite. A name alone does not identify an entry across
                /// lines.
                /// </summary>
                public static class APPLICATION_id124
                {
                    public static string id {
                        get { return "124"; }
                    }
                    public static string name {
                        get { return "WelcomeToEllemex"; }
                    }
                    public static string subkey {
                        // The name "WelcomeToEllemex" cannot be derived from the subkey "Ellemex
                        // Welcome" by removing spaces, so read each property on its own.
                        get { return "Ellemex Welcome"; }
                    }
                    public static string folder {
                        get { return "Ellemex Welcome"; }
                    }
                }
            }

            /// <summary>
            /// This line declares no id, name, FOLDERS or REGISTRY_ classes. Instead, the
            /// generation level is written into each entry: every subkey and folder begins with
            /// "Ellemex 12\". The application ids here (128 to 142) repeat no id used elsewhere in
            /// this catalogue.
            /// </summary>
            public static partial class PRODUCT_LINE_Ellemex12Suite
            {
                // Applications
				public static partial class APPLICATION_id127 {
                    /// <summary>
                    /// This part of the partial class declares name, subkey and folder but no id,
                    /// so the number in the class name is the only id shown for it. Its subkey is
                    /// the id4 subkey of the other lines with "Ellemex 12\" in front.
                    /// </summary>
                    public static string name {
                        get { return "EllemexBurningROM"; }
                    }
                    public static string subkey {
                        get { return @"Ellemex 12\Ellemex Burning ROM"; }
                    }
                    public static string folder {
                        get { return @"Ellemex 12\Ellemex Burning ROM"; }
                    }
				}

				public static class APPLICATION_id128 {
                    public static string id {
                        // Ids in this line are new numbers for applications that carry lower ids
                        // in PRODUCT_LINE_Ellemex11Suite. Matched by name, 128 is id5, 129 is id6,
                        // 130 is id16, 131 is id12, 132 is id21, 133 is id124, 137 is id17, 138 is
                        // id22 and 139 is id14.
                        get { return "128"; }
                    }
                    public static string name {
                        get { return "EllemexCoverDesigner"; }
                    }
                    public static string subkey {
                        // The subkey is two levels deep. Below any parent key P it opens P\Ellemex
                        // 12\Ellemex CoverDesigner, one level deeper than the GENERATION_id11
                        // entry with the same name.
                        get { return @"Ellemex 12\Ellemex CoverDesigner"; }
                    }
                    public static string folder {
                        get { return @"Ellemex 12\Ellemex CoverDesigner"; }
                    }
				}

                public static class APPLICATION_id129 {
                    public static string id {
                        get { return "129"; }
                    }
                    public static string name {
                        get { return "EllemexExpress"; }
                    }
                    public static string subkey {
                        get { return @"Ellemex 12\Ellemex Express"; }
                    }
                    public static string folder {
                        // The embedded backslash makes this a nested folder only where backslash
                        // is a directory separator, as on Windows. On Linux or macOS, Path.Combine
                        // treats "Ellemex 12\Ellemex Express" as one folder name that contains a
                        // backslash character.
                        get { return @"Ellemex 12\Ellemex Express"; }
                    }
                }

                public static class APPLICATION_id130 {
                    public static string id {
                        get { return "130"; }
                    }
                    public static string name {
                        get { return "SelleVan"; }
                    }
                    public static string subkey {
                        get { return @"Ellemex 12\Ellemex Vision"; }
                    }
                    public static string folder {
                        get { return @"Ellemex 12\Ellemex Vision"; }
                    }
                }

                public static class APPLICATION_id131 {
                    public static string id {
                        get { return "131"; }
                    }
                    public static string name {
                        get { return "EllemexRecode"; }
                    }
                    public static string subkey {
                        // Joined under a parent key P, this gives P\Ellemex 12\Ellemex Recode.
                        // RegistryKey.OpenSubKey returns null unless both levels exist, while
                        // CreateSubKey creates "Ellemex 12" first when it is absent.
                        get { return @"Ellemex 12\Ellemex Recode"; }
                    }
                    public static string folder {
                        get { return @"Ellemex 12\Ellemex Recode"; }
                    }
                }

				public static class APPLICATION_id132 {
                    public static string id {
                        get { return "132"; }
                    }
                    public static string name {
                        get { return "EllemexRescueAgent"; }
                    }
                    public static string subkey {
                        // The subkey is three levels deep: "Ellemex 12", "Ellemex Toolkit",
                        // "Ellemex RescueAgent". Compared with id21 in Ellemex11Suite, the only
                        // change is the "Ellemex 12\" prefix.
                        get { return @"Ellemex 12\Ellemex Toolkit\Ellemex RescueAgent"; }
                    }
                    public static string folder {
                        get { return @"Ellemex 12\Ellemex Toolkit\Ellemex RescueAgent"; }
                    }
				}

				public static class APPLICATION_id133 {
                    public static string id {
                        get { return "133"; }
                    }
                    public static string name {
                        // Same name as APPLICATION_id124 in Ellemex11Suite but a different id.
                        // Match on id together with the line, not on the name.
                        get { return "WelcomeToEllemex"; }
                    }
                    public static string subkey {
                        get { return @"Ellemex 12\Ellemex Welcome"; }
                    }
                    public static string folder {
                        get { return @"Ellemex 12\Ellemex Welcome"; }
                    }
				}

				public static class APPLICATION_id137 {
                    public static string id {
                        get { return "137"; }
                    }
                    public static string name {
                        get { return "EllemexWaveEditor"; }
                    }
                    public static string subkey {
                        get { return @"Ellemex 12\Ellemex WaveEditor"; }
                    }
                    public static string folder {
                        get { return @"Ellemex 12\Ellemex WaveEditor"; }
                    }
				}

				public static class APPLICATION_id138 {
                    public static string id {
                        get { return "138"; }
                    }
                    public static string name {
                        get { return "EllemexBurnRights"; }
                    }
                    /// <summary>
                    /// As with id22, subkey and folder differ. The key is "Ellemex 12\Ellemex
                    /// BurnRights", with no Toolkit level, while the folder below is "Ellemex
                    /// 12\Ellemex Toolkit\Ellemex BurnRights".
                    /// </summary>
                    public static string subkey {
                        get { return @"Ellemex 12\Ellemex BurnRights"; }
                    }
                    public static string folder {
                        get { return @"Ellemex 12\Ellemex Toolkit\Ellemex BurnRights"; }
                    }
				}

				public static class APPLICATION_id139 {
                    public static string id {
                        get { return "139"; }
                    }
                    public static string name {
                        get { return "EllemexSoundTrax"; }
                    }
                    public static string subkey {
                        // Every subkey in this line begins with "Ellemex 12\", so "Ellemex 12" is
                        // the common parent of all application keys of the line.
                        // RegistryKey.DeleteSubKeyTree on it removes every one of them together.
                        get { return @"Ellemex 12\Ellemex SoundTrax"; }
                    }
                    public static string folder {
                        get { return @"Ellemex 12\Ellemex SoundTrax"; }
                    }
				}

				public static class APPLICATION_id142 {
                    public static string id {
                        get { return "142"; }
                    }
                    public static string name {
                        get { return "EllemexLauncher"; }
                    }
                    public static string subkey {
                        // Among the entries shown, this name, "EllemexLauncher", appears only in
                        // this line. Its subkey and folder follow the same "Ellemex 12\" prefix
                        // rule as the others.
                        get { return @"Ellemex 12\Ellemex Launcher"; }
                    }
                    public static string folder {
                        get { return @"Ellemex 12\Ellemex Launcher"; }
                    }
                }
            }
        }
    }
}
