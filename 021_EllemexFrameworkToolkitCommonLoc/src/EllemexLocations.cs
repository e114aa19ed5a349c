/*
 * Holds fixed location strings for a family of applications, nested as generation, then product
 * line, then shared folder and registry roots and one class per application. Every member is a
 * static read-only property whose getter returns a string literal, so there is no mutable state
 * and no call order to respect. Folder values are relative and carry no drive, and registry values
 * begin with "Software\" and carry no hive, so a full path needs a base in front of each value.
 * Because the outermost class is internal, none of these public members can be reached from
 * outside the assembly. Ids are strings, so they must be compared with strings such as "63", not
 * with numbers.
 */
namespace Ellemex.Framework.Toolkit.CommonLocationsData
{
  internal static partial class ELLEMEX
  {
    public static partial class GENERATION_id2024
    {
      public static partial class PRODUCT_LINE_Ellemex2024Suite
      {
        public static partial class APPLICATION_id309
        {
          /// <summary>
          /// Unlike most 2023 entries, this folder has the generation prefix ("Ellemex 2024\...")
          /// built into the value, so callers add only the base folder in front of it.
          /// </summary>
          public static string folder
          {
            // Joined with a backslash onto "Ellemex", the base that FOLDERS.ALLUSERS returns in
            // the older lines, this gives "Ellemex\Ellemex 2024\Ellemex DVD Player". The getter
            // adds nothing and returns the literal unchanged on every call.
            get { return @"Ellemex 2024\Ellemex DVD Player"; }
          }
        }
      } // PRODUCT_LINE_Ellemex2024Suite
    } // GENERATION_id2024

    /// <summary>
    /// Groups the 2023 generation's id and display name with its one product line class. The name
    /// "Ellemex 2023" is the same segment that this line's generation-specific folders, registry
    /// keys and subkeys spell out. Those are separate literals, so changing the name here does not
    /// change any of them.
    /// </summary>
    public static class GENERATION_id2023
    {
      /// <summary>
      /// The id is a string and matches the year in the class name. Compare it against "2023", not
      /// against the number 2023.
      /// </summary>
      public static string id { get { return "2023"; } }
      public static string name { get { return "Ellemex 2023"; } }

      /// <summary>
      /// Holds this line's id and name, a FOLDERS class, five registry-root classes and one nested
      /// class per application. Every application class here exposes the same four members: id,
      /// name, subkey and folder.
      /// </summary>
      public static class PRODUCT_LINE_Ellemex2023Suite
      {
        /// <summary>
        /// Product line ids step up by one per generation in the lines shown: 1035 for 2020, 1036
        /// for 2021, 1037 for 2022 and 1038 here. Each is a separate literal, so a new generation
        /// needs its next value written by hand; nothing computes it.
        /// </summary>
        public static string id   { get { return "1038"; } }
        public static string name { get { return "Ellemex2023Suite"; } }

        /// <summary>
        /// Every folder value here is a relative path with backslash separators and no drive or
        /// root. It resolves to a real location only once a base directory is put in front of it.
        /// </summary>
        public static class FOLDERS
        {
          /// <summary>
          /// ALLUSERS and CURRENTUSER return the identical string "Ellemex" in every generation
          /// shown. Any difference between the places they lead to can only come from the base
          /// directory each is joined onto.
          /// </summary>
          public static string ALLUSERS  { get { return @"Ellemex"; } }
          public static string CURRENTUSER  { get { return @"Ellemex"; } }
          /// <summary>
          /// SHARED_FOR_ALL is the same literal in all four generations shown, while
          /// SHARED_FOR_GENERATION differs only in its year segment. For example, the 2022 line
          /// returns "Ellemex\Ellemex 2022\Shared" where this one returns "Ellemex\Ellemex
          /// 2023\Shared".
          /// </summary>
          public static string SHARED_FOR_ALL  { get { return @"Ellemex\Shared"; } }
          public static string SHARED_FOR_GENERATION { get { return @"Ellemex\Ellemex 2023\Shared"; } }
        } // FOLDERS

        /// <summary>
        /// HKLM and HKCU return the same path here and in every other generation shown. Any
        /// difference between the two copies of this key can only come from the hive the path is
        /// opened under.
        /// </summary>
        public static class REGISTRY_SHARED_FOR_ALL
        {
          public static string HKLM { get { return @"Software\Ellemex\Shared"; } }
          public static string HKCU { get { return @"Software\Ellemex\Shared"; } }
        } // REGISTRY_SHARED_FOR_ALL

        /// <summary>
        /// The shared registry roots nest one level deeper each. REGISTRY_SHARED_FOR_ALL is
        /// "Software\Ellemex\Shared". This class inserts the generation segment before "Shared",
        /// and REGISTRY_SHARED_FOR_APPLICATIONS inserts the product line name after that.
        /// </summary>
        public static class REGISTRY_SHARED_FOR_LINES
        {
          /// <summary>
          /// Despite the name "LINES", this path is per generation ("Ellemex 2023\Shared") and does
          /// not contain the product line name.
          /// </summary>
          public static string HKLM { get { return @"Software\Ellemex\Ellemex 2023\Shared"; } }
          public static string HKCU { get { return @"Software\Ellemex\Ellemex 2023\Shared"; } }
        } // REGISTRY_SHARED_FOR_LINES

        public static class REGISTRY_SHARED_FOR_APPLICATIONS
        {
          /// <summary>
          /// This is the only registry path that contains the product line name. It matches this
          /// line's name property, "Ellemex2023Suite".
          /// </summary>
          public static string HKLM { get { return @"Software\Ellemex\Ellemex 2023\Ellemex2023Suite\Shared"; } }
          public static string HKCU { get { return @"Software\Ellemex\Ellemex 2023\Ellemex2023Suite\Shared"; } }
        } // REGISTRY_SHARED_FOR_APPLICATIONS

        /// <summary>
        /// The installation key sits under the generation segment and not under the product line
        /// name. It therefore has the same depth as REGISTRY_SHARED_FOR_LINES, and only its last
        /// segment differs.
        /// </summary>
        public static class REGISTRY_INSTALLATION
        {
          /// <summary>
          /// Only the year changes between generations: the 2021 line returns
          /// "Software\Ellemex\Ellemex 2021\Installation" for this same property.
          /// </summary>
          public static string HKLM { get { return @"Software\Ellemex\Ellemex 2023\Installation"; } }
          public static string HKCU { get { return @"Software\Ellemex\Ellemex 2023\Installation"; } }
        } // REGISTRY_INSTALLATION

        /// <summary>
        /// This root ends right after "Software\Ellemex", so any year in an application's key has
        /// to come from that application's subkey. Year-free subkeys therefore resolve to the same
        /// key in every generation.
        /// </summary>
        public static class REGISTRY_APPLICATIONS
        {
          /// <summary>
          /// This is the root that application subkeys are relative to. For example, joining it
          /// with the Burning ROM subkey gives "Software\Ellemex\Ellemex 2023\Ellemex Burning ROM",
          /// while ControlCenter gives "Software\Ellemex\Ellemex ControlCenter".
          /// </summary>
          public static string HKLM { get { return @"Software\Ellemex"; } }
          public static string HKCU { get { return @"Software\Ellemex"; } }
        } // REGISTRY_APPLICATIONS

        /// <summary>
        /// In each application class, the number after "APPLICATION_id" equals its id property, so
        /// the class that belongs to an id can be found by its name. ControlCenter keeps id "63" in
        /// the 2021, 2022 and 2023 lines, and its subkey and folder carry no year segment.
        /// </summary>
        public static class APPLICATION_id63
        {
          public static string id { get { return "63"; } }
          public static string name { get { return "EllemexControlCenter"; } }
          /// <summary>
          /// This subkey is a regular string, not a verbatim one. That makes no difference because
          /// it contains no backslash, and it equals folder character for character.
          /// </summary>
          public static string subkey { get { return "Ellemex ControlCenter"; } }
          public static string folder { get { return @"Ellemex ControlCenter"; } }
        }

        /// <summary>
        /// Like ControlCenter, Blu-ray Player keeps one id across generations and uses a year-free
        /// subkey. Each generation's class therefore returns the same key and folder strings.
        /// </summary>
        public static class APPLICATION_id99
        {
          public static string id { get { return "99"; } }
          public static string name { get { return "EllemexBlurayPlayer"; } }
          /// <summary>
          /// The subkey keeps the hyphen and spaces of "Blu-ray Player", while name drops them. The
          /// path cannot be rebuilt from the name by inserting spaces.
          /// </summary>
          public static string subkey { get { return "Ellemex Blu-ray Player"; } }
          public static string folder { get { return @"Ellemex Blu-ray Player"; } }
        }

        /// <summary>
        /// CoverDesigner, Disc2Device and Info, below, follow the same shape. Their ids are
        /// unchanged across generations, and subkey equals folder with no year segment.
        /// </summary>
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
        /// Burning ROM gets a new id in each generation: 243 in 2021, 261 in 2022 and 275 here. Its
        /// name stays "EllemexBurningROM" in all three, so the name alone cannot tell the
        /// generations apart; the id or the enclosing class must be used.
        /// </summary>
        public static class APPLICATION_id275
        {
          public static string id { get { return "275"; } }
          public static string name { get { return "EllemexBurningROM"; } }
          /// <summary>
          /// Subkey and folder both start with the generation segment. Joined with a backslash
          /// after FOLDERS.ALLUSERS, this value gives "Ellemex\Ellemex 2023\Ellemex Burning ROM".
          /// </summary>
          public static string subkey { get { return @"Ellemex 2023\Ellemex Burning ROM"; } }
          public static string folder { get { return @"Ellemex 2023\Ellemex Burning ROM"; } }
        }

        /// <summary>
        /// Express follows the Burning ROM pattern. Its ids are 244, 262 and 276 for 2021, 2022 and
        /// 2023, the name is the same in each, and subkey equals folder.
        /// </summary>
        public static class APPLICATION_id276
        {
          public static string id { get { return "276"; } }
          public static string name { get { return "EllemexExpress"; } }
          public static string subkey { get { return @"Ellemex 2023\Ellemex Express"; } }
          public static string folder { get { return @"Ellemex 2023\Ellemex Express"; } }
        }

        /// <summary>
        /// The name "SelleVan" shares nothing with the "Ellemex Vision" segment in subkey and
        /// folder, so paths cannot be derived from it. The 2021 and 2022 lines use the same name,
        /// with ids 247 and 265.
        /// </summary>
        public static class APPLICATION_id279
        {
          public static string id { get { return "279"; } }
          public static string name { get { return "SelleVan"; } }
          public static string subkey { get { return @"Ellemex 2023\Ellemex Vision"; } }
          public static string folder { get { return @"Ellemex 2023\Ellemex Vision"; } }
        }

        /// <summary>
        /// Classes are not declared in id order: 279 comes before 278 here, and the same happens in
        /// the other lines. Code that walks these classes must not assume the ids are sorted.
        /// </summary>
        public static class APPLICATION_id278
        {
          public static string id { get { return "278"; } }
          public static string name { get { return "EllemexBurnRights"; } }
          /// <summary>
          /// BurnRights ids are 246, 264 and 278 across the three lines. In none of them does the
          /// subkey include the Toolkit segment that the folder carries.
          /// </summary>
          public static string subkey { get { return @"Ellemex 2023\Ellemex BurnRights"; } }
          /// <summary>
          /// The folder has an extra "Ellemex Toolkit" segment that the subkey lacks. Code must not
          /// build one path from the other. Use each property on its own.
          /// </summary>
          public static string folder { get { return @"Ellemex 2023\Ellemex Toolkit\Ellemex BurnRights"; } }
        }

        /// <summary>
        /// Launcher keeps id "213" across generations, and its paths carry no year, unlike the
        /// renumbered applications around it.
        /// </summary>
        public static class APPLICATION_id213
        {
          public static string id { get { return "213"; } }
          public static string name { get { return "EllemexLauncher"; } }
          public static string subkey { get { return "Ellemex Launcher"; } }
          public static string folder { get { return @"Ellemex Launcher"; } }
        }

        /// <summary>
        /// RescueAgent ids run 249, 267 and 282. With the Toolkit segment, its key resolves to
        /// "Software\Ellemex\Ellemex 2023\Ellemex Toolkit\Ellemex RescueAgent", one level deeper
        /// than most application keys.
        /// </summary>
        public static class APPLICATION_id282
        {
          public static string id { get { return "282"; } }
          public static string name { get { return "EllemexRescueAgent"; } }
          /// <summary>
          /// Here the subkey also has the "Ellemex Toolkit" segment, unlike BurnRights, where only
          /// the folder has it. Whether "Toolkit" appears in a key varies by application.
          /// </summary>
          public static string subkey { get { return @"Ellemex 2023\Ellemex Toolkit\Ellemex RescueAgent"; } }
          public static string folder { get { return @"Ellemex 2023\Ellemex Toolkit\Ellemex RescueAgent"; } }
        }

        /// <summary>
        /// Recode ids run 248, 266 and 280. Subkey and folder are identical and include the year
        /// segment.
        /// </summary>
        public static class APPLICATION_id280
        {
          public static string id { get { return "280"; } }
          public static string name { get { return "EllemexRecode"; } }
          public static string subkey { get { return @"Ellemex 2023\Ellemex Recode"; } }
          public static string folder { get { return @"Ellemex 2023\Ellemex Recode"; } }
        }

        /// <summary>
        /// This entry keeps id "176" in each generation, and its paths start with "Affiliate"
        /// instead of a year. Joined onto REGISTRY_APPLICATIONS.HKLM, its subkey gives
        /// "Software\Ellemex\Affiliate\stashimi".
        /// </summary>
        public static class APPLICATION_id176
        {
          public static string id { get { return "176"; } }
          public static string name { get { return "StashimiStubInstaller"; } }
          public static string subkey { get { return @"Affiliate\stashimi"; } }
          public static string folder { get { return @"Affiliate\stashimi"; } }
        }

        /// <summary>
        /// MediaHome ids are 251, 269 and 283. The next two classes are again out of id order, with
        /// 285 declared before 284.
        /// </summary>
        public static class APPLICATION_id283
        {
          public static string id { get { return "283"; } }
          public static string name { get { return "EllemexMediaHome"; } }
          public static string subkey { get { return @"Ellemex 2023\Ellemex MediaHome"; } }
          public static string folder { get { return @"Ellemex 2023\Ellemex MediaHome"; } }
        }

        /// <summary>
        /// BackItUp ids are 253, 271 and 285, and subkey and folder match in every generation.
        /// </summary>
        public static class APPLICATION_id285
        {
          public static string id { get { return "285"; } }
          public static string name { get { return "EllemexBackItUp"; } }
          public static string subkey { get { return @"Ellemex 2023\Ellemex BackItUp"; } }
          public static string folder { get { return @"Ellemex 2023\Ellemex BackItUp"; } }
        }

        /// <summary>
        /// DuplicateManager ids are 252, 270 and 284. Each is one below the BackItUp id of the same
        /// generation, even though it is declared after it.
        /// </summary>
        public static class APPLICATION_id284
        {
          public static string id { get { return "284"; } }
          public static string name { get { return "EllemexDuplicateManager"; } }
          public static string subkey { get { return @"Ellemex 2023\Ellemex DuplicateManager"; } }
          public static string folder { get { return @"Ellemex 2023\Ellemex DuplicateManager"; } }
        }

        /// <summary>
        /// The Photo Tagger has id 272 in the 2022 line and 286 here. The 2021 line declares no
        /// class with this name.
        /// </summary>
        public static class APPLICATION_id286
        {
          public static string id { get { return "286"; } }
          public static string name { get { return "EllemexAIPhotoTagger"; } }
          public static string subkey { get { return @"Ellemex 2023\Ellemex AI Photo Tagger"; } }
          /// <summary>
          /// The folder "BraveRex" does not match the last segment of the subkey ("Ellemex AI
          /// Photo Tagger"), so the install folder and the registry key cannot be derived from each
          /// other.
          /// </summary>
          public static string folder { get { return @"Ellemex 2023\BraveRex"; } }
        }

        /// <summary>
        /// The name "NorveBex" has no link to the "Ellemex USBxCOPY" segment in its paths. Of the
        /// generations shown, only this line declares it.
        /// </summary>
        public static class APPLICATION_id287
        {
          public static string id { get { return "287"; } }
          public static string name { get { return "NorveBex"; } }
          public static string subkey { get { return @"Ellemex 2023\Ellemex USBxCOPY"; } }
          public static string folder { get { return @"Ellemex 2023\Ellemex USBxCOPY"; } }
        }

        /// <summary>
        /// Like id 287, the AI Image Upscaler is declared only in this line among those shown, so
        /// there is no older counterpart to fall back on.
        /// </summary>
        public static class APPLICATION_id289
        {
          public static string id { get { return "289"; } }
          /// <summary>
          /// This name has spaces, while most names in this line are written as one word (e.g.
          /// "EllemexBurningROM"). Code that compares names must use the exact string.
          /// </summary>
          public static string name { get { return "Ellemex AI Image Upscaler"; } }
          /// <summary>
          /// This is a regular string with doubled backslashes, not a verbatim one. The value is
          /// the same form as its neighbours: "Ellemex 2023\Ellemex AI Image Upscaler".
          /// </summary>
          public static string subkey { get { return "Ellemex 2023\\Ellemex AI Image Upscaler"; } }
          /// <summary>
          /// Folder is written the same way as subkey, with a doubled backslash, so the two values
          /// are equal strings.
          /// </summary>
          public static string folder { get { return "Ellemex 2023\\Ellemex AI Image Upscaler"; } }
        }

        public static class APPLICATION_id225
        {
          /// <summary>
          /// DriveSpan has no "Ellemex" prefix in its name, subkey or folder. It resolves directly
          /// under the roots and is the same in every generation.
          /// </summary>
          public static string id { get { return "225"; } }
          /// <summary>
          /// Name, subkey and folder are the same one-word string, so it is used as is, with no
          /// year or product segment to add.
          /// </summary>
          public static string name { get { return "DriveSpan"; } }
          public static string subkey { get { return @"DriveSpan"; } }
          public static string folder { get { return @"DriveSpan"; } }
        }
        /// <summary>
        /// KnowHow PLUS uses one spaced string for name, subkey and folder and keeps id "226" in
        /// each generation. Its key and folder strings are therefore the same in all three lines.
        /// </summary>
        public static class APPLICATION_id226
        {
          public static string id { get { return "226"; } }
          public static string name { get { return "Ellemex KnowHow PLUS"; } }
          public static string subkey { get { return @"Ellemex KnowHow PLUS"; } }
          public static string folder { get { return @"Ellemex KnowHow PLUS"; } }
        }
      } // PRODUCT_LINE_Ellemex2023Suite
    } // GENERATION_id2023

    /// <summary>
    /// The 2022 generation has the same layout as 2023, with "Ellemex 2022" in place of "Ellemex
    /// 2023" and its own application ids. It declares no counterparts to the 2023 classes
    /// APPLICATION_id287 and APPLICATION_id289.
    /// </summary>
    public static class GENERATION_id2022
    {
      public static string id { get { return "2022"; } }
      public static string name { get { return "Ellemex 2022"; } }

      public static class PRODUCT_LINE_Ellemex2022Suite
      {
        /// <summary>
        /// Line id "1037" is one below the 2023 line's "1038".
        /// </summary>
        public static string id   { get { return "1037"; } }
        public static string name { get { return "Ellemex2022Suite"; } }

        public static class FOLDERS
        {
          public static string ALLUSERS  { get { return @"Ellemex"; } }
          public static string CURRENTUSER  { get { return @"Ellemex"; } }
          public static string SHARED_FOR_ALL  { get { return @"Ellemex\Shared"; } }
          /// <summary>
          /// Only the year segment differs from the 2023 value, so the shared generation folders
          /// for 2022 and 2023 are siblings under "Ellemex\".
          /// </summary>
          public static string SHARED_FOR_GENERATION { get { return @"Ellemex\Ellemex 2022\Shared"; } }
        } // FOLDERS

        public static class REGISTRY_SHARED_FOR_ALL
        {
          public static string HKLM { get { return @"Software\Ellemex\Shared"; } }
          public static string HKCU { get { return @"Software\Ellemex\Shared"; } }
        } // REGISTRY_SHARED_FOR_ALL

        public static class REGISTRY_SHARED_FOR_LINES
        {
          public static string HKLM { get { return @"Software\Ellemex\Ellemex 2022\Shared"; } }
          public static string HKCU { get { return @"Software\Ellemex\Ellemex 2022\Shared"; } }
        } // REGISTRY_SHARED_FOR_LINES

        public static class REGISTRY_SHARED_FOR_APPLICATIONS
        {
          /// <summary>
          /// This is the REGISTRY_SHARED_FOR_LINES path with "Ellemex2022Suite" inserted before
          /// "Shared". Both keys are children of "Software\Ellemex\Ellemex 2022", so neither one
          /// contains the other.
          /// </summary>
          public static string HKLM { get { return @"Software\Ellemex\Ellemex 2022\Ellemex2022Suite\Shared"; } }
          public static string HKCU { get { return @"Software\Ellemex\Ellemex 2022\Ellemex2022Suite\Shared"; } }
        } // REGISTRY_SHARED_FOR_APPLICATIONS

        public static class REGISTRY_INSTALLATION
        {
          public static string HKLM { get { return @"Software\Ellemex\Ellemex 2022\Installation"; } }
          public static string HKCU { get { return @"Software\Ellemex\Ellemex 2022\Installation"; } }
        } // REGISTRY_INSTALLATION

        public static class REGISTRY_APPLICATIONS
        {
          /// <summary>
          /// The application root is the same literal in every generation. The year segment of a
          /// 2022 application comes only from its subkey.
          /// </summary>
          public static string HKLM { get { return @"Software\Ellemex"; } }
          public static string HKCU { get { return @"Software\Ellemex"; } }
        } // REGISTRY_APPLICATIONS

        /// <summary>
        /// The year-free applications from ControlCenter to Info keep the ids used in 2021 and
        /// 2023, so these classes return the same values as their counterparts in the other lines.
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
        /// The generation-specific ids in this line fall between 261 and 272. That is after the
        /// 2021 range of 243 to 253 and before the 2023 range, which starts at 275.
        /// </summary>
        public static class APPLICATION_id261
        {
          public static string id { get { return "261"; } }
          public static string name { get { return "EllemexBurningROM"; } }
          public static string subkey { get { return @"Ellemex 2022\Ellemex Burning ROM"; } }
          public static string folder { get { return @"Ellemex 2022\Ellemex Burning ROM"; } }
        }
        public static class APPLICATION_id262
        {
          public static string id { get { return "262"; } }
          public static string name { get { return "EllemexExpress"; } }
          public static string subkey { get { return @"Ellemex 2022\Ellemex Express"; } }
          public static string folder { get { return @"Ellemex 2022\Ellemex Express"; } }
        }
        public static class APPLICATION_id265
        {
          public static string id { get { return "265"; } }
          public static string name { get { return "SelleVan"; } }
          public static string subkey { get { return @"Ellemex 2022\Ellemex Vision"; } }
          public static string folder { get { return @"Ellemex 2022\Ellemex Vision"; } }
        }
        public static class APPLICATION_id264
        {
          public static string id { get { return "264"; } }
          public static string name { get { return "EllemexBurnRights"; } }
          public static string subkey { get { return @"Ellemex 2022\Ellemex BurnRights"; } }
          /// <summary>
          /// As in 2023, the BurnRights folder has "Ellemex Toolkit" and its subkey does not.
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
        /// <summary>
        /// The RescueAgent subkey and folder are the same string, and both carry the Toolkit
        /// segment, unlike BurnRights in this line.
        /// </summary>
        public static class APPLICATION_id267
        {
          public static string id { get { return "267"; } }
          public static string name { get { return "EllemexRescueAgent"; } }
          public static string subkey { get { return @"Ellemex 2022\Ellemex Toolkit\Ellemex RescueAgent"; } }
          public static string folder { get { return @"Ellemex 2022\Ellemex Toolkit\Ellemex RescueAgent"; } }
        }
        public static class APPLICATION_id266
        {
          public static string id { get { return "266"; } }
          public static string name { get { return "EllemexRecode"; } }
          public static string subkey { get { return @"Ellemex 2022\Ellemex Recode"; } }
          public static string folder { get { return @"Ellemex 2022\Ellemex Recode"; } }
        }
        public static class APPLICATION_id176
        {
          public static string id { get { return "176"; } }
          public static string name { get { return "StashimiStubInstaller"; } }
          public static string subkey { get { return @"Affiliate\stashimi"; } }
          public static string folder { get { return @"Affiliate\stashimi"; } }
        }
        public static class APPLICATION_id269
        {
          public static string id { get { return "269"; } }
          public static string name { get { return "EllemexMediaHome"; } }
          public static string subkey { get { return @"Ellemex 2022\Ellemex MediaHome"; } }
          public static string folder { get { return @"Ellemex 2022\Ellemex MediaHome"; } }
        }
        public static class APPLICATION_id271
        {
          public static string id { get { return "271"; } }
          public static string name { get { return "EllemexBackItUp"; } }
          public static string subkey { get { return @"Ellemex 2022\Ellemex BackItUp"; } }
          public static string folder { get { return @"Ellemex 2022\Ellemex BackItUp"; } }
        }
        public static class APPLICATION_id270
        {
          public static string id { get { return "270"; } }
          public static string name { get { return "EllemexDuplicateManager"; } }
          public static string subkey { get { return @"Ellemex 2022\Ellemex DuplicateManager"; } }
          public static string folder { get { return @"Ellemex 2022\Ellemex DuplicateManager"; } }
        }
        /// <summary>
        /// This is the earliest generation shown with the Photo Tagger, and its id 272 is the
        /// highest in this line.
        /// </summary>
        public static class APPLICATION_id272
        {
          public static string id { get { return "272"; } }
          public static string name { get { return "EllemexAIPhotoTagger"; } }
          public static string subkey { get { return @"Ellemex 2022\Ellemex AI Photo Tagger"; } }
          /// <summary>
          /// As in 2023, the folder name "BraveRex" differs from the subkey's last segment.
          /// </summary>
          public static string folder { get { return @"Ellemex 2022\BraveRex"; } }
        }
        /// <summary>
        /// DriveSpan and KnowHow PLUS keep ids 225 and 226 in every line shown.
        /// </summary>
        public static class APPLICATION_id225
        {
          public static string id { get { return "225"; } }
          public static string name { get { return "DriveSpan"; } }
          public static string subkey { get { return @"DriveSpan"; } }
          public static string folder { get { return @"DriveSpan"; } }
        }
        public static class APPLICATION_id226
        {
          public static string id { get { return "226"; } }
          public static string name { get { return "Ellemex KnowHow PLUS"; } }
          public static string subkey { get { return @"Ellemex KnowHow PLUS"; } }
          public static string folder { get { return @"Ellemex KnowHow PLUS"; } }
        } // APPLICATION_id226
      } // PRODUCT_LINE_Ellemex2022Suite
    } // GENERATION_id2022

    /// <summary>
    /// The 2021 generation has the same shared layout as 2022 and 2023, with "Ellemex 2021" as the
    /// year segment. Its product line declares no Photo Tagger, USBxCOPY or Image Upscaler classes.
    /// </summary>
    public static class GENERATION_id2021
    {
      public static string id { get { return "2021"; } }
      public static string name { get { return "Ellemex 2021"; } }

      public static class PRODUCT_LINE_Ellemex2021Suite
      {
        /// <summary>
        /// Line id "1036" is one below the 2022 line's "1037" and one above the 2020 line's "1035".
        /// </summary>
        public static string id   { get { return "1036"; } }
        public static string name { get { return "Ellemex2021Suite"; } }

        public static class FOLDERS
        {
          public static string ALLUSERS  { get { return @"Ellemex"; } }
          public static string CURRENTUSER  { get { return @"Ellemex"; } }
          public static string SHARED_FOR_ALL  { get { return @"Ellemex\Shared"; } }
          /// <summary>
          /// The shared generation folder follows the same pattern, with "Ellemex 2021" as its
          /// middle segment.
          /// </summary>
          public static string SHARED_FOR_GENERATION { get { return @"Ellemex\Ellemex 2021\Shared"; } }
        } // FOLDERS

        public static class REGISTRY_SHARED_FOR_ALL
        {
          public static string HKLM { get { return @"Software\Ellemex\Shared"; } }
          public static string HKCU { get { return @"Software\Ellemex\Shared"; } }
        } // REGISTRY_SHARED_FOR_ALL

        public static class REGISTRY_SHARED_FOR_LINES
        {
          public static string HKLM { get { return @"Software\Ellemex\Ellemex 2021\Shared"; } }
          public static string HKCU { get { return @"Software\Ellemex\Ellemex 2021\Shared"; } }
        } // REGISTRY_SHARED_FOR_LINES

        public static class REGISTRY_SHARED_FOR_APPLICATIONS
        {
          public static string HKLM { get { return @"Software\Ellemex\Ellemex 2021\Ellemex2021Suite\Shared"; } }
          public static string HKCU { get { return @"Software\Ellemex\Ellemex 2021\Ellemex2021Suite\Shared"; } }
        } // REGISTRY_SHARED_FOR_APPLICATIONS

        public static class REGISTRY_INSTALLATION
        {
          public static string HKLM { get { return @"Software\Ellemex\Ellemex 2021\Installation"; } }
          public static string HKCU { get { return @"Software\Ellemex\Ellemex 2021\Installation"; } }
        } // REGISTRY_INSTALLATION

        public static class REGISTRY_APPLICATIONS
        {
          public static string HKLM { get { return @"Software\Ellemex"; } }
          public static string HKCU { get { return @"Software\Ellemex"; } }
        }  // REGISTRY_APPLICATIONS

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
        /// Every application in this line whose paths include "Ellemex 2021" has an id between 243
        /// and 253. The year-free ones reuse ids shared with the other lines.
        /// </summary>
        public static class APPLICATION_id243
        {
          public static string id { get { return "243"; } }
          public static string name { get { return "EllemexBurningROM"; } }
          public static string subkey { get { return @"Ellemex 2021\Ellemex Burning ROM"; } }
          public static string folder { get { return @"Ellemex 2021\Ellemex Burning ROM"; } }
        }
        public static class APPLICATION_id244
        {
          public static string id { get { return "244"; } }
          public static string name { get { return "EllemexExpress"; } }
          public static string subkey { get { return @"Ellemex 2021\Ellemex Express"; } }
          public static string folder { get { return @"Ellemex 2021\Ellemex Express"; } }
        }
        public static class APPLICATION_id247
        {
          public static string id { get { return "247"; } }
          public static string name { get { return "SelleVan"; } }
          public static string subkey { get { return @"Ellemex 2021\Ellemex Vision"; } }
          public static string folder { get { return @"Ellemex 2021\Ellemex Vision"; } }
        }
        public static class APPLICATION_id246
        {
          public static string id { get { return "246"; } }
          public static string name { get { return "EllemexBurnRights"; } }
          public static string subkey { get { return @"Ellemex 2021\Ellemex BurnRights"; } }
          /// <summary>
          /// The BurnRights folder again has an "Ellemex Toolkit" segment that its subkey lacks.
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
        public static class APPLICATION_id249
        {
          public static string id { get { return "249"; } }
          public static string name { get { return "EllemexRescueAgent"; } }
          /// <summary>
          /// As in later generations, the RescueAgent subkey and folder both include "Ellemex
          /// Toolkit".
          /// </summary>
          public static string subkey { get { return @"Ellemex 2021\Ellemex Toolkit\Ellemex RescueAgent"; } }
          public static string folder { get { return @"Ellemex 2021\Ellemex Toolkit\Ellemex RescueAgent"; } }
        }
        public static class APPLICATION_id248
        {
          public static string id { get { return "248"; } }
          public static string name { get { return "EllemexRecode"; } }
          public static string subkey { get { return @"Ellemex 2021\Ellemex Recode"; } }
          public static string folder { get { return @"Ellemex 2021\Ellemex Recode"; } }
        }
        /// <summary>
        /// The Affiliate entry has the same id and paths as in 2022 and 2023, so all three lines
        /// return equal strings for it.
        /// </summary>
        public static class APPLICATION_id176
        {
          public static string id { get { return "176"; } }
          public static string name { get { return "StashimiStubInstaller"; } }
          public static string subkey { get { return @"Affiliate\stashimi"; } }
          public static string folder { get { return @"Affiliate\stashimi"; } }
        }
        public static class APPLICATION_id251
        {
          public static string id { get { return "251"; } }
          public static string name { get { return "EllemexMediaHome"; } }
          public static string subkey { get { return @"Ellemex 2021\Ellemex MediaHome"; } }
          public static string folder { get { return @"Ellemex 2021\Ellemex MediaHome"; } }
        }
        public static class APPLICATION_id253
        {
          public static string id { get { return "253"; } }
          public static string name { get { return "EllemexBackItUp"; } }
          public static string subkey { get { return @"Ellemex 2021\Ellemex BackItUp"; } }
          public static string folder { get { return @"Ellemex 2021\Ellemex BackItUp"; } }
        }
        public static class APPLICATION_id252
        {
          public static string id { get { return "252"; } }
          public static string name { get { return "EllemexDuplicateManager"; } }
          public static string subkey { get { return @"Ellemex 2021\Ellemex DuplicateManager"; } }
          public static string folder { get { return @"Ellemex 2021\Ellemex DuplicateManager"; } }
        }
        public static class APPLICATION_id225
        {
          public static string id { get { return "225"; } }
          public static string name { get { return "DriveSpan"; } }
          public static string subkey { get { return @"DriveSpan"; } }
          public static string folder { get { return @"DriveSpan"; } }
        }
        public static class APPLICATION_id226
        {
          public static string id { get { return "226"; } }
          public static string name { get { return "Ellemex KnowHow PLUS"; } }
          public static string subkey { get { return @"Ellemex KnowHow PLUS"; } }
          public static string folder { get { return @"Ellemex KnowHow PLUS"; } }
        }
      } // PRODUCT_LINE_Ellemex2021Suite
    } // GENERATION_id2021

    public static partial class GENERATION_id2020
    {
      /// <summary>
      /// The 2020 generation follows the same id and name pattern as the later years, with "2020"
      /// and "Ellemex 2020".
      /// </summary>
      public static string id { get { return "2020"; } }
      public static string name { get { return "Ellemex 2020"; } }

      public static partial class PRODUCT_LINE_Ellemex2020Suite
      {
        /// <summary>
        /// Line id "1035" is the lowest of the product line ids shown.
        /// </summary>
        public static string id   { get { return "1035"; } }
        public static string name { get { return "Ellemex2020Suite"; } }

        public static class FOLDERS
        {
          /// <summary>
          /// ALLUSERS, CURRENTUSER and SHARED_FOR_ALL hold the same literals as in every later
          /// generation, so these three values do not depend on the year.
          /// </summary>
          public static string ALLUSERS  { get { return @"Ellemex"; } }
          public static string CURRENTUSER  { get { return @"Ellemex"; } }
          public static string SHARED_FOR_ALL  { get { return @"Ellemex\Shared"; } }
          /// <summary>
          /// The same pattern as later generations: "Ellemex\Ellemex 2020\Shared".
          /// </summary>
          public static string SHARED_FOR_GENERATION { get { return @"Ellemex\Ellemex 2020\Shared"; } }
        } // FOLDERS

        public static class REGISTRY_SHARED_FOR_ALL
        {
          /// <summary>
          /// The all-generation shared key is the same literal as in the 2021 through 2023 lines,
          /// and HKLM equals HKCU.
          /// </summary>
          public static string HKLM { get { return @"Software\Ellemex\Shared"; } }
          public static string HKCU { get { return @"Software\Ellemex\Shared"; } }
        } // REGISTRY_SHARED_FOR_ALL

        public static class REGISTRY_SHARED_FOR_LINES
        {
          /// <summary>
          /// This is per generation, like the other years: "Software\Ellemex\Ellemex 2020\Shared".
          /// </summary>
          public static string HKLM { get { return @"Software\Ellemex\Ellemex 2020\Shared"; } }
          /// <summary>
          /// HKCU returns the same path as HKLM, as in the later generations.
          /// </summary>
          public static string HKCU { get { return @"Software\Ellemex\Ellemex 2020\Shared"; } }
        } // REGISTRY_SHARED_FOR_LINES
      } // PRODUCT_LINE_Ellemex2020Suite
    } // GENERATION_id2020
  } // ELLEMEX
} // Ellemex.Framework.Toolkit.CommonLocationsData
