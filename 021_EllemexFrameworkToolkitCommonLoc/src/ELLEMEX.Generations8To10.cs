/*
 * Holds a fixed table of registry subkeys and folder paths for applications across three product
 * generations. The table is built from nested static classes whose getters each return a constant
 * string. Nothing is computed or cached and no state is shared, so the order in which values are
 * read does not matter. The generation 9 and 8 lines pair root classes (FOLDERS, the
 * REGISTRY_SHARED_* classes, REGISTRY_INSTALLATION, REGISTRY_APPLICATIONS) with per-application
 * classes that carry an id, name, subkey and folder. The notes on REGISTRY_APPLICATIONS treat an
 * application subkey as relative to that root, so a root and its subkeys have to be edited
 * together. Generation 10's application classes below declare no id.
 */
namespace Ellemex.Framework.Toolkit.CommonLocationsData
{
    static partial class ELLEMEX
    {
        public static partial class GENERATION_id10
        {
            public static partial class PRODUCT_LINE_EllemexX
            {
                public static partial class APPLICATION_CalmeVan
                {
                    /// <summary>
                    /// CalmeVan gets a folder value only here, with no name or subkey beside it.
                    /// The text equals generation 8's id 10 folder, while generation 9 prefixes it
                    /// with "Ellemex 9\", so folder text alone cannot tell generations 8 and 10
                    /// apart.
                    /// </summary>
                    public static string folder { get { return "Ellemex PhotoSnap"; } }
                }
                /// <summary>
                /// Like every class that follows in this generation, this one has a name, subkey
                /// and folder but no id, so it is reached by class rather than by number. Both
                /// paths are the flat "Ellemex PhotoSnap Viewer", without the "Ellemex 9\" segment
                /// that generation 9's id 11 carries.
                /// </summary>
                public static class APPLICATION_CalmeVanViewer
                {
                    /// <summary>
                    /// This is the same name as id 11 in generations 8 and 9, while the subkey and
                    /// folder change from one generation to the next. Of the three values, only the
                    /// name lines these entries up.
                    /// </summary>
                    public static string name { get { return "CalmeVanViewer"; } }
                    public static string subkey { get { return "Ellemex PhotoSnap Viewer"; } }
                    public static string folder { get { return "Ellemex PhotoSnap Viewer"; } }
                }
                public static class APPLICATION_EllemexDriveSpeed
                {
                    public static string name { get { return "EllemexDriveSpeed"; } }
                    /// <summary>
                    /// The subkey repeats the folder text exactly. It is a verbatim string, so the
                    /// single backslash is a path separator and not an escape. Without the @, "\E"
                    /// would be an invalid escape and the file would not compile.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex Toolkit\Ellemex DriveSpeed"; } }
                    /// <summary>
                    /// Same Toolkit nesting as generation 9's id 19, but without the "Ellemex 9\"
                    /// prefix.
                    /// </summary>
                    public static string folder { get { return @"Ellemex Toolkit\Ellemex DriveSpeed"; } }
                }
                public static class APPLICATION_EllemexProductInstaller
                {
                    public static string name { get { return "EllemexProductInstaller"; } }
                    /// <summary>
                    /// The version number in the subkey and folder sets this generation apart from
                    /// generation 9's id 30 ("Ellemex ProductInstaller 4"), which has the same
                    /// name.
                    /// </summary>
                    public static string subkey { get { return "Ellemex ProductInstaller 5"; } }
                    /// <summary>
                    /// The folder carries the same version number as the subkey, so moving to
                    /// another version means changing both strings. Changing only one leaves the
                    /// registry key and the folder naming different versions.
                    /// </summary>
                    public static string folder { get { return "Ellemex ProductInstaller 5"; } }
                }
                /// <summary>
                /// These values are identical to generation 9's id 53, and neither has a line
                /// prefix. Only the enclosing class tells the two generations apart.
                /// </summary>
                public static class APPLICATION_SecurDiscViewer
                {
                    public static string name { get { return "SecurDiscViewer"; } }
                    public static string subkey { get { return "SecurDisc Viewer"; } }
                    public static string folder { get { return "SecurDisc Viewer"; } }
                }
                /// <summary>
                /// Generation 9's id 73 has the same name but nests its subkey and folder under
                /// "Ellemex 9\". This generation drops that segment.
                /// </summary>
                public static class APPLICATION_EllemexRadioGadget
                {
                    public static string name { get { return "EllemexRadioGadget"; } }
                    public static string subkey { get { return "Ellemex Radio Gadget"; } }
                    public static string folder { get { return "Ellemex Radio Gadget"; } }
                }
                /// <summary>
                /// This is the counterpart of generation 9's id 75: the name is the same, and both
                /// paths lose the "Ellemex 9\" segment.
                /// </summary>
                public static class APPLICATION_EllemexAskToolbar
                {
                    public static string name { get { return "EllemexAskToolbar"; } }
                    public static string subkey { get { return "Ellemex Ask Toolbar"; } }
                    public static string folder { get { return "Ellemex Ask Toolbar"; } }
                }
                /// <summary>
                /// ScratchBox, SoundBox and AudioEffectLibrary have no id in generation 9 either.
                /// Both generations reach them by class name only, and their paths differ just by
                /// the "Ellemex 9\" prefix.
                /// </summary>
                public static class APPLICATION_EllemexScratchBox
                {
                    public static string name { get { return "EllemexScratchBox"; } }
                    public static string subkey { get { return "Ellemex ScratchBox"; } }
                    public static string folder { get { return "Ellemex ScratchBox"; } }
                }
                public static class APPLICATION_EllemexSoundBox
                {
                    public static string name { get { return "EllemexSoundBox"; } }
                    public static string subkey { get { return "Ellemex SoundBox"; } }
                    public static string folder { get { return "Ellemex SoundBox"; } }
                }
                public static class APPLICATION_EllemexAudioEffectLibrary
                {
                    public static string name { get { return "EllemexAudioEffectLibrary"; } }
                    public static string subkey { get { return "Ellemex AudioEffectLibrary"; } }
                    public static string folder { get { return "Ellemex AudioEffectLibrary"; } }
                }
                /// <summary>
                /// Neither path contains the application name. Both are the short literal NBH,
                /// which also appears under the "Ellemex 9\" prefix in generation 9. Keep it as an
                /// opaque key name.
                /// </summary>
                public static class APPLICATION_SecurDiscClient
                {
                    public static string name { get { return "SecurDiscClient"; } }
                    public static string subkey { get { return @"NBH"; } }
                    public static string folder { get { return @"NBH"; } }
                }
                public static class APPLICATION_EllemexPerformanceMonitor
                {
                    public static string name { get { return "EllemexPerformanceMonitor"; } }
                    public static string subkey { get { return "Ellemex PerformanceMonitor"; } }
                    /// <summary>
                    /// The folder has a space in "Performance Monitor" but the subkey above does
                    /// not, so neither value can be built from the other. Generation 9 keeps the
                    /// same split.
                    /// </summary>
                    public static string folder { get { return "Ellemex Performance Monitor"; } }
                }
                public static class APPLICATION_CalmeVanShared
                {
                    public static string name { get { return "CalmeVanShared"; } }
                    /// <summary>
                    /// This is a separate application entry with "Shared" in its own paths. It is
                    /// not a line-level shared key: those come from the REGISTRY_SHARED_* classes
                    /// in generations 8 and 9.
                    /// </summary>
                    public static string subkey { get { return "Ellemex PhotoSnap Shared"; } }
                    public static string folder { get { return "Ellemex PhotoSnap Shared"; } }
                }
            }

        }
        /// <summary>
        /// Generation 9 holds two product lines of nearly the same shape: FOLDERS, four shared and
        /// installation key classes, a REGISTRY_APPLICATIONS root and the application classes. The
        /// Ellemex line nests its keys under a spaced "Ellemex 9" segment. The Pritatro line uses
        /// its own vendor root and has a single application, and its FOLDERS class has no shared
        /// entries.
        /// </summary>
        public static class GENERATION_id9
        {
            /// <summary>
            /// Ids are strings, not numbers, so an ordinal text comparison ranks "10" before "8"
            /// and "9". Parse them to integers before ordering generations numerically.
            /// </summary>
            public static string id { get { return "9"; } }

            public static class PRODUCT_LINE_Ellemex_9
            {
                /// <summary>
                /// The line id is a separate string from the generation id above and from the
                /// application ids below. Application id "9" (EllemexMediaHome) and generation id
                /// "9" are equal text, so an id alone does not say which level it belongs to.
                /// </summary>
                public static string id { get { return "901"; } }
                /// <summary>
                /// This exact text, space included, is the segment that appears in the shared,
                /// installation and application paths below. Nothing builds those strings from this
                /// property, so renaming it means editing each of them by hand.
                /// </summary>
                public static string name { get { return "Ellemex 9"; } }

                /// <summary>
                /// Both user roots are the bare vendor folder, one level above the "Ellemex 9"
                /// folder. When an application folder that starts with "Ellemex 9\" is appended, it
                /// lands inside the generation folder: "Ellemex" plus "\" plus "Ellemex 9\InCD"
                /// gives Ellemex\Ellemex 9\InCD.
                /// </summary>
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return @"Ellemex"; } }
                    public static string CURRENTUSER { get { return @"Ellemex"; } }
                    /// <summary>
                    /// The all-lines shared folder is under the vendor folder, while the generation
                    /// folder is one level deeper under "Ellemex 9". This mirrors the registry keys
                    /// below.
                    /// </summary>
                    public static string SHARED_FOR_ALL { get { return @"Ellemex\Shared"; } }
                    public static string SHARED_FOR_GENERATION { get { return @"Ellemex\Ellemex 9\Shared"; } }
                }

                /// <summary>
                /// The HKLM and HKCU strings hold no hive name, so the hive comes from whichever
                /// property the caller reads. This vendor-wide key has the same text as generation
                /// 8's REGISTRY_SHARED_FOR_ALL, so both generations point at one key.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM { get { return @"Software\Ellemex\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Shared"; } }
                }
                /// <summary>
                /// This is identical to REGISTRY_SHARED_FOR_APPLICATIONS below, so in this line
                /// values written through either class land in the same key. Generation 8 splits
                /// them into Shared\NL3 and Ellemex8\Shared.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 9\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 9\Shared"; } }
                }
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 9\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 9\Shared"; } }
                }
                /// <summary>
                /// The installation key sits under the "Ellemex 9" segment, next to Shared.
                /// Generation 8 uses the vendor-level Software\Ellemex\Installation instead, so the
                /// two generations name different installation keys.
                /// </summary>
                public static class REGISTRY_INSTALLATION
                {
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 9\Installation"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 9\Installation"; } }
                }
                public static class REGISTRY_APPLICATIONS
                {
                    /// <summary>
                    /// Application subkeys in this line are relative to this root. Appending the
                    /// InCD subkey gives Software\Ellemex\Ellemex 9\InCD, which sits beside the
                    /// Shared and Installation keys of the same line. That is why most subkeys here
                    /// repeat the "Ellemex 9\" segment.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex"; } }
                    /// <summary>
                    /// HKCU mirrors HKLM, as it does in every registry class of this line.
                    /// </summary>
                    public static string HKCU { get { return @"Software\Ellemex"; } }
                }

                public static class APPLICATION_id1
                {
                    public static string id { get { return "1"; } }
                    /// <summary>
                    /// Unlike most names here, this one has no Ellemex prefix. Name, subkey tail
                    /// and folder tail all read InCD, and generation 8's id 1 uses the same name.
                    /// </summary>
                    public static string name { get { return "InCD"; } }
                    public static string subkey { get { return @"Ellemex 9\InCD"; } }
                    public static string folder { get { return @"Ellemex 9\InCD"; } }
                }
                public static class APPLICATION_id3
                {
                    public static string id { get { return "3"; } }
                    public static string name { get { return "EllemexBackItUp"; } }
                    /// <summary>
                    /// This subkey has no "Ellemex 9\" prefix, so under the line root it resolves
                    /// to Software\Ellemex\Ellemex BackItUp 4, directly beside the line key rather
                    /// than inside it. The same holds for ids 9, 30, 49, 53, 58 and 63.
                    /// </summary>
                    public static string subkey { get { return "Ellemex BackItUp 4"; } }
                    /// <summary>
                    /// The folder follows the same rule as the subkey and has no line prefix.
                    /// Appended to FOLDERS.ALLUSERS it gives Ellemex\Ellemex BackItUp 4, beside
                    /// Ellemex\Ellemex 9 rather than inside it.
                    /// </summary>
                    public static string folder { get { return "Ellemex BackItUp 4"; } }
                }
                /// <summary>
                /// Generation 8 spells this application's path "Ellemex - Burning Rom". Only the id
                /// and name match across the two, so path strings cannot be mapped between
                /// generations by text.
                /// </summary>
                public static class APPLICATION_id4
                {
                    public static string id { get { return "4"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex Burning ROM"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex Burning ROM"; } }
                }
                public static class APPLICATION_id5
                {
                    public static string id { get { return "5"; } }
                    public static string name { get { return "EllemexCoverDesigner"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex CoverDesigner"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex CoverDesigner"; } }
                }
                public static class APPLICATION_id6
                {
                    public static string id { get { return "6"; } }
                    public static string name { get { return "EllemexExpress"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex Express"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex Express"; } }
                }
                /// <summary>
                /// This is one of the Toolkit entries (ids 8, 19, 20, 21 and 57) whose subkey and
                /// folder both pass through "Ellemex 9\Ellemex Toolkit\". Id 22's folder does too,
                /// but its subkey does not.
                /// </summary>
                public static class APPLICATION_id8
                {
                    public static string id { get { return "8"; } }
                    public static string name { get { return "EllemexImageDrive"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex Toolkit\Ellemex ImageDrive"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex Toolkit\Ellemex ImageDrive"; } }
                }
                /// <summary>
                /// This entry is versioned and sits outside the line segment. Compared with
                /// generation 8's "Ellemex MediaHome", it adds the " 4" suffix and drops the
                /// "Ellemex 9\" prefix. Ids 3, 30 and 63 follow the same versioned pattern.
                /// </summary>
                public static class APPLICATION_id9
                {
                    public static string id { get { return "9"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return @"Ellemex MediaHome 4"; } }
                    public static string folder { get { return @"Ellemex MediaHome 4"; } }
                }
                /// <summary>
                /// The name CalmeVan differs from the path text "Ellemex PhotoSnap". Nothing here
                /// derives one from the other, so both must be read as stored.
                /// </summary>
                public static class APPLICATION_id10
                {
                    public static string id { get { return "10"; } }
                    public static string name { get { return "CalmeVan"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex PhotoSnap"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex PhotoSnap"; } }
                }
                public static class APPLICATION_id11
                {
                    public static string id { get { return "11"; } }
                    public static string name { get { return "CalmeVanViewer"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex PhotoSnap Viewer"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex PhotoSnap Viewer"; } }
                }
                public static class APPLICATION_id12
                {
                    public static string id { get { return "12"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex Recode"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex Recode"; } }
                }
                public static class APPLICATION_id13
                {
                    public static string id { get { return "13"; } }
                    public static string name { get { return "EllemexShowTime"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex ShowTime"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex ShowTime"; } }
                }
                public static class APPLICATION_id14
                {
                    public static string id { get { return "14"; } }
                    public static string name { get { return "EllemexSoundTrax"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex SoundTrax"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex SoundTrax"; } }
                }
                public static class APPLICATION_id15
                {
                    public static string id { get { return "15"; } }
                    public static string name { get { return "EllemexStartSmart"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex StartSmart"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex StartSmart"; } }
                }
                public static class APPLICATION_id16
                {
                    public static string id { get { return "16"; } }
                    /// <summary>
                    /// The name is SelleVan in both generations, while the path here says "Ellemex
                    /// Vision". Across generations, only the name and id stay the same.
                    /// </summary>
                    public static string name { get { return "SelleVan"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex Vision"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex Vision"; } }
                }
                public static class APPLICATION_id17
                {
                    public static string id { get { return "17"; } }
                    public static string name { get { return "EllemexWaveEditor"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex WaveEditor"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex WaveEditor"; } }
                }
                public static class APPLICATION_id19
                {
                    public static string id { get { return "19"; } }
                    /// <summary>
                    /// Generation 8 lists EllemexCDDVDSpeed as id 18, while this line has
                    /// EllemexDriveSpeed as id 19. The table does not link the two, so matching
                    /// across generations by name or id treats them as different applications.
                    /// </summary>
                    public static string name { get { return "EllemexDriveSpeed"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex Toolkit\Ellemex DriveSpeed"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex Toolkit\Ellemex DriveSpeed"; } }
                }
                public static class APPLICATION_id20
                {
                    public static string id { get { return "20"; } }
                    public static string name { get { return "EllemexInfoTool"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex Toolkit\Ellemex InfoTool"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex Toolkit\Ellemex InfoTool"; } }
                }
                public static class APPLICATION_id21
                {
                    public static string id { get { return "21"; } }
                    public static string name { get { return "EllemexRescueAgent"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex Toolkit\Ellemex RescueAgent"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex Toolkit\Ellemex RescueAgent"; } }
                }
                public static class APPLICATION_id22
                {
                    public static string id { get { return "22"; } }
                    public static string name { get { return "EllemexBurnRights"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex BurnRights"; } }
                    /// <summary>
                    /// The folder adds an "Ellemex Toolkit\" level that the subkey above lacks. The
                    /// registry subkey is therefore Ellemex 9\Ellemex BurnRights, while the folder
                    /// is Ellemex 9\Ellemex Toolkit\Ellemex BurnRights, so do not assume the two
                    /// share a structure.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 9\Ellemex Toolkit\Ellemex BurnRights"; } }
                }
                public static class APPLICATION_id30
                {
                    public static string id { get { return "30"; } }
                    public static string name { get { return "EllemexProductInstaller"; } }
                    public static string subkey { get { return @"Ellemex ProductInstaller 4"; } }
                    public static string folder { get { return @"Ellemex ProductInstaller 4"; } }
                }
                public static class APPLICATION_id49
                {
                    public static string id { get { return "49"; } }
                    /// <summary>
                    /// The name has no Ellemex prefix, while the subkey and folder do and write
                    /// "Move It" as two words.
                    /// </summary>
                    public static string name { get { return "MoveIt"; } }
                    public static string subkey { get { return "Ellemex Move It"; } }
                    public static string folder { get { return "Ellemex Move It"; } }
                }
                public static class APPLICATION_id50
                {
                    public static string id { get { return "50"; } }
                    /// <summary>
                    /// The name contains "Disc", but the paths say only "Ellemex CopyGadget", so
                    /// the path cannot be derived from the name.
                    /// </summary>
                    public static string name { get { return "EllemexDiscCopyGadget"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex CopyGadget"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex CopyGadget"; } }
                }
                public static class APPLICATION_id53 {
                    public static string id { get { return "53"; } }
                    public static string name { get { return "SecurDiscViewer"; } }
                    public static string subkey { get { return "SecurDisc Viewer"; } }
                    public static string folder { get { return "SecurDisc Viewer"; } }
                }
                public static class APPLICATION_id56
                {
                    public static string id { get { return "56"; } }
                    public static string name { get { return "EllemexTest"; } }
                    /// <summary>
                    /// These are ordinary strings with doubled backslashes, so the value equals
                    /// @"Ellemex 9\Ellemex Test". When editing, keep each backslash doubled or
                    /// switch to a verbatim string, because a single "\E" is not a valid escape and
                    /// will not compile.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 9\\Ellemex Test"; } }
                    public static string folder { get { return "Ellemex 9\\Ellemex Test"; } }
                }
                public static class APPLICATION_id57
                {
                    public static string id { get { return "57"; } }
                    public static string name { get { return "EllemexDiscSpeed"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex Toolkit\Ellemex DiscSpeed"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex Toolkit\Ellemex DiscSpeed"; } }
                }
                public static class APPLICATION_id58
                {
                    public static string id { get { return "58"; } }
                    public static string name { get { return "EllemexLiquidTV"; } }
                    public static string subkey { get { return "Ellemex LiquidTV"; } }
                    public static string folder { get { return "Ellemex LiquidTV"; } }
                }
                public static class APPLICATION_id63
                {
                    public static string id { get { return "63"; } }
                    public static string name { get { return "EllemexControlCenter"; } }
                    public static string subkey { get { return @"Ellemex ControlCenter 4"; } }
                    public static string folder { get { return @"Ellemex ControlCenter 4"; } }
                }
                public static class APPLICATION_id71
                {
                    public static string id { get { return "71"; } }
                    public static string name { get { return "EllemexLive"; } }
                    /// <summary>
                    /// This uses the same doubled-backslash form as id 56, and the value is Ellemex
                    /// 9\Ellemex Live.
                    /// </summary>
                    public static string subkey { get { return "Ellemex 9\\Ellemex Live"; } }
                    public static string folder { get { return "Ellemex 9\\Ellemex Live"; } }
                }
                public static class APPLICATION_id73
                {
                    public static string id { get { return "73"; } }
                    public static string name { get { return "EllemexRadioGadget"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex Radio Gadget"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex Radio Gadget"; } }
                }
                public static class APPLICATION_id74
                {
                    public static string id { get { return "74"; } }
                    public static string name { get { return "EllemexLiveGadget"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex Live Gadget"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex Live Gadget"; } }
                }
                public static class APPLICATION_id75
                {
                    public static string id { get { return "75"; } }
                    public static string name { get { return "EllemexAskToolbar"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex Ask Toolbar"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex Ask Toolbar"; } }
                }
                public static class APPLICATION_id86
                {
                    public static string id { get { return "86"; } }
                    public static string name { get { return "CyletecDSI"; } }
                    /// <summary>
                    /// Under this line's root this resolves to Software\Ellemex\Cyletec\DSI, even
                    /// though the name carries no Ellemex prefix.
                    /// </summary>
                    public static string subkey { get { return @"Cyletec\DSI"; } }
                    /// <summary>
                    /// The folder mirrors the subkey, so it also lands outside "Ellemex 9", at
                    /// Cyletec\DSI relative to the folder root.
                    /// </summary>
                    public static string folder { get { return @"Cyletec\DSI"; } }
                }
                /// <summary>
                /// The classes from here on carry no id, like their generation 10 counterparts.
                /// Their position after the numbered classes has no effect, since access is by
                /// class name.
                /// </summary>
                public static class APPLICATION_EllemexScratchBox
                {
                    public static string name { get { return "EllemexScratchBox"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex ScratchBox"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex ScratchBox"; } }
                }
                public static class APPLICATION_EllemexSoundBox
                {
                    public static string name { get { return "EllemexSoundBox"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex SoundBox"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex SoundBox"; } }
                }
                public static class APPLICATION_EllemexAudioEffectLibrary
                {
                    public static string name { get { return "EllemexAudioEffectLibrary"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex AudioEffectLibrary"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex AudioEffectLibrary"; } }
                }
                public static class APPLICATION_SecurDiscClient
                {
                    public static string name { get { return "SecurDiscClient"; } }
                    /// <summary>
                    /// Same as generation 10 but with the line prefix, giving
                    /// Software\Ellemex\Ellemex 9\NBH under the line root.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex 9\NBH"; } }
                    public static string folder { get { return @"Ellemex 9\NBH"; } }
                }
                public static class APPLICATION_EllemexPerformanceMonitor
                {
                    public static string name { get { return "EllemexPerformanceMonitor"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex PerformanceMonitor"; } }
                    /// <summary>
                    /// This has the same subkey-versus-folder spacing split as generation 10's
                    /// PerformanceMonitor.
                    /// </summary>
                    public static string folder { get { return @"Ellemex 9\Ellemex Performance Monitor"; } }
                }
                public static class APPLICATION_CalmeVanShared
                {
                    public static string name { get { return "CalmeVanShared"; } }
                    public static string subkey { get { return @"Ellemex 9\Ellemex PhotoSnap Shared"; } }
                    public static string folder { get { return @"Ellemex 9\Ellemex PhotoSnap Shared"; } }
                }
            }
            /// <summary>
            /// This line sits under a different vendor root, Pritatro instead of Ellemex, and has
            /// one application. Its shared-for-all key is inside the line's own key, so none of its
            /// keys is shared with the Ellemex lines.
            /// </summary>
            public static class PRODUCT_LINE_Pritatro_Media_Link
            {
                public static string id { get { return "909"; } }
                /// <summary>
                /// This line name, with its spaces, is the segment just above Shared and
                /// Installation in every Pritatro registry path, and it ends both folder roots.
                /// </summary>
                public static string name { get { return "Pritatro Media Link"; } }

                public static class FOLDERS
                {
                    /// <summary>
                    /// The folder root already ends in the line name. This FOLDERS class has no
                    /// shared folder entries, unlike the Ellemex 9 line's.
                    /// </summary>
                    public static string ALLUSERS { get { return @"Pritatro\Pritatro Media Link"; } }
                    public static string CURRENTUSER { get { return @"Pritatro\Pritatro Media Link"; } }
                }

                /// <summary>
                /// All three REGISTRY_SHARED_* classes in this line return the same key,
                /// Software\Pritatro\Pritatro Media Link\Shared, so the all, lines and applications
                /// levels collapse into one key here.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL {
                    public static string HKLM { get { return @"Software\Pritatro\Pritatro Media Link\Shared"; } }
                    public static string HKCU { get { return @"Software\Pritatro\Pritatro Media Link\Shared"; } }
                }
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM { get { return @"Software\Pritatro\Pritatro Media Link\Shared"; } }
                    public static string HKCU { get { return @"Software\Pritatro\Pritatro Media Link\Shared"; } }
                }
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    public static string HKLM { get { return @"Software\Pritatro\Pritatro Media Link\Shared"; } }
                    public static string HKCU { get { return @"Software\Pritatro\Pritatro Media Link\Shared"; } }
                }
                public static class REGISTRY_INSTALLATION
                {
                    public static string HKLM { get { return @"Software\Pritatro\Pritatro Media Link\Installation"; } }
                    public static string HKCU { get { return @"Software\Pritatro\Pritatro Media Link\Installation"; } }
                }
                public static class REGISTRY_APPLICATIONS
                {
                    /// <summary>
                    /// Appending the application subkey gives Software\Pritatro\Pritatro Media Link.
                    /// That is the same key that holds this line's Shared and Installation subkeys.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Pritatro"; } }
                    public static string HKCU { get { return @"Software\Pritatro"; } }
                }

                /// <summary>
                /// This is the only application in this line. Its subkey equals the line name,
                /// which is what makes the root note above hold. Id 85 does not collide with any id
                /// in the Ellemex 9 line.
                /// </summary>
                public static class APPLICATION_id85
                {
                    public static string id { get { return "85"; } }
                    public static string name { get { return "PritatroMediaLink"; } }
                    public static string subkey { get { return "Pritatro Media Link"; } }
                    public static string folder { get { return "Pritatro Media Link"; } }
                }
            }
        }
        public static partial class GENERATION_id8
        {
            public static string id { get { return "8"; } }

            public static partial class PRODUCT_LINE_Ellemex8
            {
                public static string id { get { return "8065"; } }
                /// <summary>
                /// This name has no space and matches the "Ellemex8" segment in the paths below.
                /// Generation 9 uses "Ellemex 9" with a space.
                /// </summary>
                public static string name { get { return "Ellemex8"; } }

                /// <summary>
                /// The folder roots already include the Ellemex8 segment, matching
                /// REGISTRY_APPLICATIONS, so the application folders below are bare names.
                /// "Ellemex\Ellemex8" plus "InCD" would give Ellemex\Ellemex8\InCD. This class has
                /// no shared folder entries.
                /// </summary>
                public static class FOLDERS
                {
                    public static string ALLUSERS { get { return @"Ellemex\Ellemex8"; } }
                    public static string CURRENTUSER { get { return @"Ellemex\Ellemex8"; } }
                }
                /// <summary>
                /// This is the same vendor-wide key as generation 9's REGISTRY_SHARED_FOR_ALL, so a
                /// value written there under one generation's entry is the same value under the
                /// other's.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_ALL
                {
                    public static string HKLM { get { return @"Software\Ellemex\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Shared"; } }
                }
                /// <summary>
                /// Line-shared data lives in an NL3 subkey of the vendor-wide Shared key rather
                /// than under Ellemex8. Keep the literal as it stands.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_LINES
                {
                    public static string HKLM { get { return @"Software\Ellemex\Shared\NL3"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Shared\NL3"; } }
                }
                /// <summary>
                /// Unlike generation 9, the application-shared and line-shared keys differ here:
                /// Software\Ellemex\Ellemex8\Shared versus Software\Ellemex\Shared\NL3.
                /// </summary>
                public static class REGISTRY_SHARED_FOR_APPLICATIONS
                {
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex8\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex8\Shared"; } }
                }
                /// <summary>
                /// The installation key is vendor-level, with no Ellemex8 segment, so it is not the
                /// generation 9 Installation key under "Ellemex 9".
                /// </summary>
                public static class REGISTRY_INSTALLATION
                {
                    public static string HKLM { get { return @"Software\Ellemex\Installation"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Installation"; } }
                }
                public static class REGISTRY_APPLICATIONS
                {
                    /// <summary>
                    /// In this generation the root already contains the line segment. Appending the
                    /// InCD subkey "InCD" gives Software\Ellemex\Ellemex8\InCD, so the subkeys
                    /// below carry no line prefix. Copying a generation 9 subkey here would nest
                    /// "Ellemex 9" under Ellemex8.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex8"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex8"; } }
                }

                public static class APPLICATION_id1
                {
                    public static string id { get { return "1"; } }
                    public static string name { get { return "InCD"; } }
                    public static string subkey { get { return "InCD"; } }
                    public static string folder { get { return "InCD"; } }
                }
                /// <summary>
                /// Ids 2 and 7 appear in this line but in no generation 9 class.
                /// </summary>
                public static class APPLICATION_id2
                {
                    public static string id { get { return "2"; } }
                    public static string name { get { return "Ellemex3D"; } }
                    public static string subkey { get { return "Ellemex3D"; } }
                    public static string folder { get { return "Ellemex3D"; } }
                }
                /// <summary>
                /// This path is hyphenated and writes "Rom" in lower case. Registry key names
                /// ignore case, but the hyphen and spacing still make this a different key and
                /// folder from generation 9's "Ellemex Burning ROM".
                /// </summary>
                public static class APPLICATION_id4
                {
                    public static string id { get { return "4"; } }
                    public static string name { get { return "EllemexBurningROM"; } }
                    public static string subkey { get { return "Ellemex - Burning Rom"; } }
                    public static string folder { get { return "Ellemex - Burning Rom"; } }
                }
                /// <summary>
                /// The subkey "Cover Designer" and the folder "Ellemex CoverDesigner" differ in
                /// both prefix and spacing, so registry and file lookups for this application need
                /// the two separate values.
                /// </summary>
                public static class APPLICATION_id5
                {
                    public static string id { get { return "5"; } }
                    public static string name { get { return "EllemexCoverDesigner"; } }
                    public static string subkey { get { return "Cover Designer"; } }
                    public static string folder { get { return "Ellemex CoverDesigner"; } }
                }
                public static class APPLICATION_id7
                {
                    public static string id { get { return "7"; } }
                    public static string name { get { return "EllemexHome"; } }
                    public static string subkey { get { return "Ellemex Home"; } }
                    public static string folder { get { return "Ellemex Home"; } }
                }
                public static class APPLICATION_id9
                {
                    public static string id { get { return "9"; } }
                    public static string name { get { return "EllemexMediaHome"; } }
                    public static string subkey { get { return "Ellemex MediaHome"; } }
                    public static string folder { get { return "Ellemex MediaHome"; } }
                }
                public static class APPLICATION_id10
                {
                    public static string id { get { return "10"; } }
                    public static string name { get { return "CalmeVan"; } }
                    public static string subkey { get { return "Ellemex PhotoSnap"; } }
                    public static string folder { get { return "Ellemex PhotoSnap"; } }
                }
                public static class APPLICATION_id11
                {
                    public static string id { get { return "11"; } }
                    public static string name { get { return "CalmeVanViewer"; } }
                    public static string subkey { get { return "Ellemex PhotoSnap Viewer"; } }
                    public static string folder { get { return "Ellemex PhotoSnap Viewer"; } }
                }
                public static class APPLICATION_id12
                {
                    public static string id { get { return "12"; } }
                    public static string name { get { return "EllemexRecode"; } }
                    public static string subkey { get { return "Ellemex Recode"; } }
                    public static string folder { get { return "Ellemex Recode"; } }
                }
                public static class APPLICATION_id13
                {
                    public static string id { get { return "13"; } }
                    public static string name { get { return "EllemexShowTime"; } }
                    public static string subkey { get { return "Ellemex ShowTime"; } }
                    public static string folder { get { return "Ellemex ShowTime"; } }
                }
                public static class APPLICATION_id14
                {
                    public static string id { get { return "14"; } }
                    public static string name { get { return "EllemexSoundTrax"; } }
                    public static string subkey { get { return "Ellemex SoundTrax"; } }
                    public static string folder { get { return "Ellemex SoundTrax"; } }
                }
                public static class APPLICATION_id15
                {
                    public static string id { get { return "15"; } }
                    public static string name { get { return "EllemexStartSmart"; } }
                    public static string subkey { get { return "Ellemex StartSmart"; } }
                    public static string folder { get { return "Ellemex StartSmart"; } }
                }
                public static class APPLICATION_id16
                {
                    public static string id { get { return "16"; } }
                    public static string name { get { return "SelleVan"; } }
                    /// <summary>
                    /// No space here, unlike generation 9's "Ellemex Vision". Each generation keeps
                    /// its own spelling.
                    /// </summary>
                    public static string subkey { get { return "SelleVan"; } }
                    public static string folder { get { return "SelleVan"; } }
                }
                public static class APPLICATION_id17
                {
                    public static string id { get { return "17"; } }
                    public static string name { get { return "EllemexWaveEditor"; } }
                    public static string subkey { get { return "Ellemex WaveEditor"; } }
                    public static string folder { get { return "Ellemex WaveEditor"; } }
                }
                public static class APPLICATION_id18
                {
                    public static string id { get { return "18"; } }
                    public static string name { get { return "EllemexCDDVDSpeed"; } }
                    /// <summary>
                    /// The subkey uses "CD Speed" with no Ellemex word. Generation 9 has no id 18,
                    /// and its Toolkit entries with ids 19 and 57 carry different names, so they
                    /// are separate applications in this table.
                    /// </summary>
                    public static string subkey { get { return @"Ellemex Toolkit\CD Speed"; } }
                    /// <summary>
                    /// The Toolkit segment is relative to this line's root, giving
                    /// Software\Ellemex\Ellemex8\Ellemex Toolkit\CD Speed.
                    /// </summary>
                    public static string folder { get { return @"Ellemex Toolkit\CD Speed"; } }
                }
            }
        }
    }
}
