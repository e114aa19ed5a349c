/*
 * Holds, as constant strings, where each Ellemex generation and its product line keep folders and
 * registry keys, and the id, name, registry subkey and folder of each application in that line.
 * Callers reach a value by static nesting, such as
 * ELLEMEX.GENERATION_id2028.PRODUCT_LINE_Ellemex2028Suite.APPLICATION_id406.subkey. Every getter
 * returns a string literal, so there is no state to set up and no call order to keep. Registry
 * paths carry no hive and folder paths carry no drive, so the caller supplies both. Paths scoped
 * to a generation embed its name text, such as "Ellemex 2028", so the generation trees differ
 * mainly in that segment and in application ids.
 */
namespace Ellemex.Framework.Toolkit.CommonLocationsData
{
  using System;
  using System.Runtime.CompilerServices;

  internal static partial class ELLEMEX
  {
    /// <summary>
    /// ELLEMEX is internal, so these public nested classes are reachable only from its own assembly
    /// or a friend assembly. Each generation class holds an id, a name and one product line class.
    /// That line class holds FOLDERS, five REGISTRY_ groups that each have an HKLM and an HKCU
    /// property, and one APPLICATION_idN class per application.
    /// </summary>
    public static class GENERATION_id2028
    {
      /// <summary>
      /// The id is the year as text, and name is that year with the brand prefix. The name text
      /// "Ellemex 2028" is reused verbatim as a path segment in SHARED_FOR_GENERATION, in the
      /// generation-level registry keys and in every generation-specific application subkey, so
      /// editing it here alone would leave those paths out of step.
      /// </summary>
      public static String id { get => "2028"; }
      public static String name { get => "Ellemex 2028"; }
      public static class PRODUCT_LINE_Ellemex2028Suite
      {
        /// <summary>
        /// Line ids are strings as well: 1043 here, 1042 for 2027 and 1041 for 2026. The line name
        /// has no space, unlike the generation name "Ellemex 2028", so the two are not
        /// interchangeable when building a path.
        /// </summary>
        public static String id { get => "1043"; }
        public static String name { get => "Ellemex2028Suite"; }
        /// <summary>
        /// These are relative folder names. ALLUSERS and CURRENTUSER are both "Ellemex" and differ
        /// only by the base directory the caller joins them to.
        /// </summary>
        public static class FOLDERS /* LOCATIONS_OF_FILESYSTEM_OBJECTS */
        {
          /// <summary>
          /// Both values are bare relative names with no leading separator. For example,
          /// Path.Combine(base, ALLUSERS, APPLICATION_id406.folder) yields base\Ellemex\Ellemex
          /// 2028\Ellemex Express.
          /// </summary>
          public static String ALLUSERS { get => "Ellemex"; }
          public static String CURRENTUSER { get => "Ellemex"; }
          /// <summary>
          /// Shared across every generation; SHARED_FOR_GENERATION below nests the year, e.g.
          /// "Ellemex\Ellemex 2028\Shared".
          /// </summary>
          public static String SHARED_FOR_ALL { get => "Ellemex\\Shared"; }
          /// <summary>
          /// This value and SHARED_FOR_ALL already begin with the "Ellemex" segment that ALLUSERS
          /// returns. Join them directly to the base directory, not to ALLUSERS, or the result
          /// would read base\Ellemex\Ellemex\Shared.
          /// </summary>
          public static String SHARED_FOR_GENERATION { get => "Ellemex\\Ellemex 2028\\Shared"; }
        }
        public static class REGISTRY_SHARED_FOR_ALL
        {
          /// <summary>
          /// Both properties return the same text, and the text names no hive. The property name
          /// only tells the caller to open it under the local-machine or the current-user root.
          /// This key is identical in every generation class here, so a value written through any
          /// generation lands in one place.
          /// </summary>
          public static String HKLM { get => "Software\\Ellemex\\Shared"; }
          public static String HKCU { get => "Software\\Ellemex\\Shared"; }
        }
        public static class REGISTRY_SHARED_FOR_LINES
        {
          /// <summary>
          /// The path holds the generation name, not the product line name, so it equals
          /// REGISTRY_APPLICATIONS plus "Ellemex 2028\Shared". It is the per-generation counterpart
          /// of REGISTRY_SHARED_FOR_ALL.
          /// </summary>
          public static String HKLM { get => "Software\\Ellemex\\Ellemex 2028\\Shared"; }
          public static String HKCU { get => "Software\\Ellemex\\Ellemex 2028\\Shared"; }
        }
        /// <summary>
        /// Only this level includes the line name, giving
        /// Software\Ellemex\&lt;generation&gt;\&lt;line&gt;\Shared; the other shared keys stop at
        /// the generation or above.
        /// </summary>
        public static class REGISTRY_SHARED_FOR_APPLICATIONS
        {
          public static String HKLM { get => "Software\\Ellemex\\Ellemex 2028\\Ellemex2028Suite\\Shared"; }
          public static String HKCU { get => "Software\\Ellemex\\Ellemex 2028\\Ellemex2028Suite\\Shared"; }
        }
        public static class REGISTRY_INSTALLATION
        {
          /// <summary>
          /// The Installation key is a sibling of the generation's Shared key under
          /// Software\Ellemex\Ellemex 2028, and it has no product line segment. Generation-specific
          /// application subkeys, such as "Ellemex 2028\Ellemex Express", resolve to siblings of it
          /// as well.
          /// </summary>
          public static String HKLM { get => "Software\\Ellemex\\Ellemex 2028\\Installation"; }
          public static String HKCU { get => "Software\\Ellemex\\Ellemex 2028\\Installation"; }
        }
        /// <summary>
        /// The base for application subkeys. Joining it with an application's subkey gives the full
        /// key, e.g. "Software\Ellemex" + "Ellemex 2028\Ellemex Express" =
        /// "Software\Ellemex\Ellemex 2028\Ellemex Express".
        /// </summary>
        public static class REGISTRY_APPLICATIONS
        {
          /// <summary>
          /// Subkeys without a generation segment, such as "Ellemex ControlCenter", resolve
          /// directly under Software\Ellemex. Every generation class that lists such an application
          /// therefore points at the same key.
          /// </summary>
          public static String HKLM { get => "Software\\Ellemex"; }
          public static String HKCU { get => "Software\\Ellemex"; }
        }
        /// <summary>
        /// Every APPLICATION class exposes four strings. The id repeats the number in the class
        /// name, name is a label, subkey is joined to REGISTRY_APPLICATIONS, and folder is a
        /// relative path of the same shape. The class name carries the id, so a second entry with
        /// the same id in one line would not compile.
        /// </summary>
        public static class APPLICATION_id63
        {
          public static String id { get => "63"; }
          public static String name { get => "EllemexControlCenter"; }
          /// <summary>
          /// Joined with REGISTRY_APPLICATIONS, this gives Software\Ellemex\Ellemex ControlCenter.
          /// The 2027 and 2026 entries with id 63 give the same key.
          /// </summary>
          public static String subkey { get => "Ellemex ControlCenter"; }
          public static String folder { get => "Ellemex ControlCenter"; }
        }
        public static class APPLICATION_id99
        {
          public static String id { get => "99"; }
          public static String name { get => "EllemexBlurayPlayer"; }
          public static String subkey { get => "Ellemex Blu-ray Player"; }
          public static String folder { get => "Ellemex Blu-ray Player"; }
        }
        public static class APPLICATION_id128
        {
          public static String id { get => "128"; }
          public static String name { get => "EllemexCoverDesigner"; }
          public static String subkey { get => "Ellemex CoverDesigner"; }
          public static String folder { get => "Ellemex CoverDesigner"; }
        }
        public static class APPLICATION_id155
        {
          public static String id { get => "155"; }
          public static String name { get => "EllemexDisc2Device"; }
          public static String subkey { get => "Ellemex Disc2Device"; }
          public static String folder { get => "Ellemex Disc2Device"; }
        }
        /// <summary>
        /// The two VL entries, ids 387 and 388, have no generation segment. They recur in the 2027
        /// line with the same ids and paths.
        /// </summary>
        public static class APPLICATION_id387
        {
          public static String id { get => "387"; }
          public static String name { get => "EllemexCoverDesignerVL"; }
          public static String subkey { get => "Ellemex CoverDesigner VL"; }
          public static String folder { get => "Ellemex CoverDesigner VL"; }
        }
        public static class APPLICATION_id388
        {
          public static String id { get => "388"; }
          public static String name { get => "EllemexDisc2DeviceVL"; }
          public static String subkey { get => "Ellemex Disc2Device VL"; }
          public static String folder { get => "Ellemex Disc2Device VL"; }
        }
        public static class APPLICATION_id157
        {
          public static String id { get => "157"; }
          public static String name { get => "EllemexInfo"; }
          public static String subkey { get => "Ellemex Info"; }
          public static String folder { get => "Ellemex Info"; }
        }
        public static class APPLICATION_id405
        {
          /// <summary>
          /// Entries whose subkey starts with the generation name get a new id in each generation.
          /// Burning ROM is 405 here, 351 in 2027 and 332 in 2026. Entries without that prefix keep
          /// one id throughout.
          /// </summary>
          public static String id { get => "405"; }
          public static String name { get => "EllemexBurningROM"; }
          /// <summary>
          /// The full key is "Software\Ellemex" joined with this value, which gives
          /// Software\Ellemex\Ellemex 2028\Ellemex Burning ROM.
          /// </summary>
          public static String subkey { get => "Ellemex 2028\\Ellemex Burning ROM"; }
          public static String folder { get => "Ellemex 2028\\Ellemex Burning ROM"; }
        }
        public static class APPLICATION_id406
        {
          public static String id { get => "406"; }
          public static String name { get => "EllemexExpress"; }
          public static String subkey { get => "Ellemex 2028\\Ellemex Express"; }
          public static String folder { get => "Ellemex 2028\\Ellemex Express"; }
        }
        public static class APPLICATION_id409
        {
          public static String id { get => "409"; }
          /// <summary>
          /// The name does not match the subkey "Ellemex Vision", so neither can be built from the
          /// other. Look the entry up by id or by class.
          /// </summary>
          public static String name { get => "SelleVan"; }
          public static String subkey { get => "Ellemex 2028\\Ellemex Vision"; }
          public static String folder { get => "Ellemex 2028\\Ellemex Vision"; }
        }
        public static class APPLICATION_id408
        {
          public static String id { get => "408"; }
          public static String name { get => "EllemexBurnRights"; }
          public static String subkey { get => "Ellemex 2028\\Ellemex BurnRights"; }
          /// <summary>
          /// Unlike its subkey, the folder puts BurnRights under "Ellemex Toolkit", so the registry
          /// path and the install path of this application differ; build each from its own
          /// property.
          /// </summary>
          public static String folder { get => "Ellemex 2028\\Ellemex Toolkit\\Ellemex BurnRights"; }
        }
        public static class APPLICATION_id213
        {
          public static String id { get => "213"; }
          public static String name { get => "EllemexLauncher"; }
          /// <summary>
          /// This subkey has no generation segment, so the 2028 and 2027 entries with id 213 both
          /// resolve to Software\Ellemex\Ellemex Launcher.
          /// </summary>
          public static String subkey { get => "Ellemex Launcher"; }
          public static String folder { get => "Ellemex Launcher"; }
        }
        public static class APPLICATION_id412
        {
          public static String id { get => "412"; }
          public static String name { get => "EllemexRescueAgent"; }
          /// <summary>
          /// Here both subkey and folder carry "Ellemex Toolkit", unlike BurnRights, where only the
          /// folder does.
          /// </summary>
          public static String subkey { get => "Ellemex 2028\\Ellemex Toolkit\\Ellemex RescueAgent"; }
          /// <summary>
          /// Folder and subkey are the same text here, so one string serves both. Compare
          /// BurnRights, where they differ.
          /// </summary>
          public static String folder { get => "Ellemex 2028\\Ellemex Toolkit\\Ellemex RescueAgent"; }
        }
        public static class APPLICATION_id410
        {
          public static String id { get => "410"; }
          public static String name { get => "EllemexRecode"; }
          public static String subkey { get => "Ellemex 2028\\Ellemex Recode"; }
          public static String folder { get => "Ellemex 2028\\Ellemex Recode"; }
        }
        public static class APPLICATION_id176 
        {
          public static String id { get => "176"; }
          public static String name { get => "StashimiStubInstaller"; }
          /// <summary>
          /// This entry lies under "Affiliate" rather than an Ellemex application name, so its key
          /// is "Software\Ellemex\Affiliate\stashimi".
          /// </summary>
          public static String subkey { get => "Affiliate\\stashimi"; }
          /// <summary>
          /// There is no generation segment here, so the 2027 entry with id 176 names the same key
          /// and the same folder.
          /// </summary>
          public static String folder { get => "Affiliate\\stashimi"; }
        }
        public static class APPLICATION_id413
        {
          public static String id { get => "413"; }
          public static String name { get => "EllemexMediaHome"; }
          public static String subkey { get => "Ellemex 2028\\Ellemex MediaHome"; }
          public static String folder { get => "Ellemex 2028\\Ellemex MediaHome"; }
        }
        public static class APPLICATION_id414
        {
          public static String id { get => "414"; }
          public static String name { get => "EllemexBackItUp"; }
          public static String subkey { get => "Ellemex 2028\\Ellemex BackItUp"; }
          public static String folder { get => "Ellemex 2028\\Ellemex BackItUp"; }
        }
        public static class APPLICATION_id415
        {
          public static String id { get => "415"; }
          public static String name { get => "EllemexDuplicateManager"; }
          public static String subkey { get => "Ellemex 2028\\Ellemex DuplicateManager"; }
          public static String folder { get => "Ellemex 2028\\Ellemex DuplicateManager"; }
        }
        public static class APPLICATION_id416
        {
          public static String id { get => "416"; }
          public static String name { get => "EllemexAIPhotoTagger"; }
          public static String subkey { get => "Ellemex 2028\\Ellemex AI Photo Tagger"; }
          /// <summary>
          /// The folder "BraveRex" does not match the subkey "Ellemex AI Photo Tagger"; code
          /// that looks for the install folder by the registry name will miss it.
          /// </summary>
          public static String folder { get => "Ellemex 2028\\BraveRex"; }
        }
        public static class APPLICATION_id417
        {
          public static String id { get => "417"; }
          /// <summary>
          /// The name does not match the subkey "Ellemex USBxCOPY". Code that maps names to paths
          /// must read both properties.
          /// </summary>
          public static String name { get => "NorveBex"; }
          public static String subkey { get => "Ellemex 2028\\Ellemex USBxCOPY"; }
          public static String folder { get => "Ellemex 2028\\Ellemex USBxCOPY"; }
        }
        public static class APPLICATION_id418
        {
          public static String id { get => "418"; }
          /// <summary>
          /// From this entry on, several names contain spaces, while earlier ones such as
          /// "EllemexBackItUp" do not. A comparison against name must match the exact text, spaces
          /// included.
          /// </summary>
          public static String name { get => "Ellemex PhotoSnap"; }
          public static String subkey { get => "Ellemex 2028\\Ellemex PhotoSnap"; }
          public static String folder { get => "Ellemex 2028\\Ellemex PhotoSnap"; }
        }
        public static class APPLICATION_id225
        {
          public static String id { get => "225"; }
          public static String name { get => "DriveSpan"; }
          /// <summary>
          /// None of the three strings carries the brand prefix, so the key is
          /// Software\Ellemex\DriveSpan. Id 225 is the same in 2027.
          /// </summary>
          public static String subkey { get => "DriveSpan"; }
          public static String folder { get => "DriveSpan"; }
        }
        public static class APPLICATION_id226
        {
          public static String id { get => "226"; }
          public static String name { get => "Ellemex KnowHow PLUS"; }
          public static String subkey { get => "Ellemex KnowHow PLUS"; }
          public static String folder { get => "Ellemex KnowHow PLUS"; }
        }
        public static class APPLICATION_id419
        {
          public static String id { get => "419"; }
          public static String name { get => "Ellemex DVD Player"; }
          public static String subkey { get => "Ellemex 2028\\Ellemex DVD Player"; }
          public static String folder { get => "Ellemex 2028\\Ellemex DVD Player"; }
        }
        public static class APPLICATION_id420
        {
          public static String id { get => "420"; }
          public static String name { get => "Ellemex Motion Tracker"; }
          public static String subkey { get => "Ellemex 2028\\Ellemex Motion Tracker"; }
          public static String folder { get => "Ellemex 2028\\Ellemex Motion Tracker"; }
        }
        public static class APPLICATION_id330
        {
          public static String id { get => "330"; }
          public static String name { get => "Ellemex Screen Recorder"; }
          /// <summary>
          /// This entry sits among the generation-specific ones, but its subkey has no generation
          /// segment. It therefore keeps id 330 in 2027 and shares its key,
          /// Software\Ellemex\Ellemex Screen Recorder.
          /// </summary>
          public static String subkey { get => "Ellemex Screen Recorder"; }
          public static String folder { get => "Ellemex Screen Recorder"; }
        }
        public static class APPLICATION_id421
        {
          public static String id { get => "421"; }
          public static String name { get => "Ellemex AI Video Upscaler"; }
          /// <summary>
          /// The counterpart of this entry in 2027 is id 367, with the same trailing segment under
          /// "Ellemex 2027".
          /// </summary>
          public static String subkey { get => "Ellemex 2028\\Ellemex AI Video Upscaler"; }
          public static String folder { get => "Ellemex 2028\\Ellemex AI Video Upscaler"; }
        }
      }
    }

    /// <summary>
    /// This class has the same layout as the 2028 class. "Ellemex 2027" replaces "Ellemex 2028" in
    /// every generation-scoped path, and each generation-specific application carries its own id.
    /// </summary>
    public static class GENERATION_id2027
    {
      public static String id { get => "2027"; }
      public static String name { get => "Ellemex 2027"; }
      public static class PRODUCT_LINE_Ellemex2027Suite
      {
        /// <summary>
        /// The id is one below the 2028 line's 1043. The name follows the same pattern, without a
        /// space.
        /// </summary>
        public static String id { get => "1042"; }
        public static String name { get => "Ellemex2027Suite"; }
        public static class FOLDERS /* LOCATIONS_OF_FILESYSTEM_OBJECTS */
        {
          public static String ALLUSERS { get => "Ellemex"; }
          public static String CURRENTUSER { get => "Ellemex"; }
          public static String SHARED_FOR_ALL { get => "Ellemex\\Shared"; }
          public static String SHARED_FOR_GENERATION { get => "Ellemex\\Ellemex 2027\\Shared"; }
        }
        public static class REGISTRY_SHARED_FOR_ALL
        {
          public static String HKLM { get => "Software\\Ellemex\\Shared"; }
          public static String HKCU { get => "Software\\Ellemex\\Shared"; }
        }
        public static class REGISTRY_SHARED_FOR_LINES
        {
          /// <summary>
          /// This gives the 2027 generation key, Software\Ellemex\Ellemex 2027\Shared. It is
          /// distinct from the 2028 one, while REGISTRY_SHARED_FOR_ALL above is the same for both.
          /// </summary>
          public static String HKLM { get => "Software\\Ellemex\\Ellemex 2027\\Shared"; }
          public static String HKCU { get => "Software\\Ellemex\\Ellemex 2027\\Shared"; }
        }
        public static class REGISTRY_SHARED_FOR_APPLICATIONS
        {
          public static String HKLM { get => "Software\\Ellemex\\Ellemex 2027\\Ellemex2027Suite\\Shared"; }
          public static String HKCU { get => "Software\\Ellemex\\Ellemex 2027\\Ellemex2027Suite\\Shared"; }
        }
        public static class REGISTRY_INSTALLATION
        {
          public static String HKLM { get => "Software\\Ellemex\\Ellemex 2027\\Installation"; }
          public static String HKCU { get => "Software\\Ellemex\\Ellemex 2027\\Installation"; }
        }
        public static class REGISTRY_APPLICATIONS
        {
          /// <summary>
          /// This base is the same in every generation, so application subkeys alone decide whether
          /// a key is per generation.
          /// </summary>
          public static String HKLM { get => "Software\\Ellemex"; }
          public static String HKCU { get => "Software\\Ellemex"; }
        }
        public static class APPLICATION_id63
        {
          public static String id { get => "63"; }
          public static String name { get => "EllemexControlCenter"; }
          public static String subkey { get => "Ellemex ControlCenter"; }
          public static String folder { get => "Ellemex ControlCenter"; }
        }
        public static class APPLICATION_id99
        {
          public static String id { get => "99"; }
          public static String name { get => "EllemexBlurayPlayer"; }
          public static String subkey { get => "Ellemex Blu-ray Player"; }
          public static String folder { get => "Ellemex Blu-ray Player"; }
        }
        public static class APPLICATION_id128
        {
          public static String id { get => "128"; }
          public static String name { get => "EllemexCoverDesigner"; }
          public static String subkey { get => "Ellemex CoverDesigner"; }
          public static String folder { get => "Ellemex CoverDesigner"; }
        }
        public static class APPLICATION_id155
        {
          public static String id { get => "155"; }
          public static String name { get => "EllemexDisc2Device"; }
          public static String subkey { get => "Ellemex Disc2Device"; }
          public static String folder { get => "Ellemex Disc2Device"; }
        }
        public static class APPLICATION_id387
        {
          public static String id { get => "387"; }
          public static String name { get => "EllemexCoverDesignerVL"; }
          public static String subkey { get => "Ellemex CoverDesigner VL"; }
          public static String folder { get => "Ellemex CoverDesigner VL"; }
        }
        public static class APPLICATION_id388
        {
          public static String id { get => "388"; }
          public static String name { get => "EllemexDisc2DeviceVL"; }
          public static String subkey { get => "Ellemex Disc2Device VL"; }
          public static String folder { get => "Ellemex Disc2Device VL"; }
        }
        public static class APPLICATION_id157
        {
          public static String id { get => "157"; }
          public static String name { get => "EllemexInfo"; }
          public static String subkey { get => "Ellemex Info"; }
          public static String folder { get => "Ellemex Info"; }
        }
        public static class APPLICATION_id351
        {
          /// <summary>
          /// This is the 2027 id for Burning ROM. The same application is 405 in 2028 and 332 in
          /// 2026.
          /// </summary>
          public static String id { get => "351"; }
          public static String name { get => "EllemexBurningROM"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex Burning ROM"; }
          public static String folder { get => "Ellemex 2027\\Ellemex Burning ROM"; }
        }
        public static class APPLICATION_id352
        {
          public static String id { get => "352"; }
          public static String name { get => "EllemexExpress"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex Express"; }
          public static String folder { get => "Ellemex 2027\\Ellemex Express"; }
        }
        public static class APPLICATION_id355
        {
          public static String id { get => "355"; }
          public static String name { get => "SelleVan"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex Vision"; }
          public static String folder { get => "Ellemex 2027\\Ellemex Vision"; }
        }
        public static class APPLICATION_id374
        {
          /// <summary>
          /// This VL entry sits under "Ellemex 2027 VL", a sibling of the "Ellemex 2027" tree, not
          /// beneath it; a search limited to "Ellemex 2027" will not find it.
          /// </summary>
          public static String id { get => "374"; }
          public static String name { get => "SelleVanVL"; }
          /// <summary>
          /// Its last segment, "Ellemex Vision", matches the subkey of id 355. Matching on that
          /// segment alone would merge the two entries.
          /// </summary>
          public static String subkey { get => "Ellemex 2027 VL\\Ellemex Vision"; }
          public static String folder { get => "Ellemex 2027 VL\\Ellemex Vision"; }
        }
        public static class APPLICATION_id354
        {
          public static String id { get => "354"; }
          public static String name { get => "EllemexBurnRights"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex BurnRights"; }
          /// <summary>
          /// As in 2028, the folder adds "Ellemex Toolkit" while the subkey does not, so the two
          /// paths cannot be derived from one another.
          /// </summary>
          public static String folder { get => "Ellemex 2027\\Ellemex Toolkit\\Ellemex BurnRights"; }
        }
        public static class APPLICATION_id213
        {
          public static String id { get => "213"; }
          public static String name { get => "EllemexLauncher"; }
          public static String subkey { get => "Ellemex Launcher"; }
          public static String folder { get => "Ellemex Launcher"; }
        }
        public static class APPLICATION_id358
        {
          public static String id { get => "358"; }
          public static String name { get => "EllemexRescueAgent"; }
          /// <summary>
          /// As in 2028, both subkey and folder include "Ellemex Toolkit", so this folder equals
          /// this subkey.
          /// </summary>
          public static String subkey { get => "Ellemex 2027\\Ellemex Toolkit\\Ellemex RescueAgent"; }
          public static String folder { get => "Ellemex 2027\\Ellemex Toolkit\\Ellemex RescueAgent"; }
        }
        public static class APPLICATION_id356
        {
          public static String id { get => "356"; }
          public static String name { get => "EllemexRecode"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex Recode"; }
          public static String folder { get => "Ellemex 2027\\Ellemex Recode"; }
        }
        public static class APPLICATION_id176 
        {
          public static String id { get => "176"; }
          public static String name { get => "StashimiStubInstaller"; }
          /// <summary>
          /// This text is identical to the 2028 entry's subkey, so both classes point at one
          /// registry key and one folder.
          /// </summary>
          public static String subkey { get => "Affiliate\\stashimi"; }
          public static String folder { get => "Affiliate\\stashimi"; }
        }
        public static class APPLICATION_id359
        {
          public static String id { get => "359"; }
          public static String name { get => "EllemexMediaHome"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex MediaHome"; }
          public static String folder { get => "Ellemex 2027\\Ellemex MediaHome"; }
        }
        public static class APPLICATION_id360
        {
          public static String id { get => "360"; }
          public static String name { get => "EllemexBackItUp"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex BackItUp"; }
          public static String folder { get => "Ellemex 2027\\Ellemex BackItUp"; }
        }
        public static class APPLICATION_id361
        {
          public static String id { get => "361"; }
          public static String name { get => "EllemexDuplicateManager"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex DuplicateManager"; }
          public static String folder { get => "Ellemex 2027\\Ellemex DuplicateManager"; }
        }
        public static class APPLICATION_id362
        {
          public static String id { get => "362"; }
          public static String name { get => "EllemexAIPhotoTagger"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex AI Photo Tagger"; }
          /// <summary>
          /// Same split as in 2028: the folder is "Ellemex 2027\BraveRex" while the subkey uses
          /// the longer display form.
          /// </summary>
          public static String folder { get => "Ellemex 2027\\BraveRex"; }
        }
        public static class APPLICATION_id363
        {
          public static String id { get => "363"; }
          public static String name { get => "NorveBex"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex USBxCOPY"; }
          public static String folder { get => "Ellemex 2027\\Ellemex USBxCOPY"; }
        }
        public static class APPLICATION_id364
        {
          public static String id { get => "364"; }
          public static String name { get => "Ellemex PhotoSnap"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex PhotoSnap"; }
          public static String folder { get => "Ellemex 2027\\Ellemex PhotoSnap"; }
        }
        public static class APPLICATION_id225
        {
          public static String id { get => "225"; }
          public static String name { get => "DriveSpan"; }
          public static String subkey { get => "DriveSpan"; }
          public static String folder { get => "DriveSpan"; }
        }
        public static class APPLICATION_id226
        {
          public static String id { get => "226"; }
          public static String name { get => "Ellemex KnowHow PLUS"; }
          public static String subkey { get => "Ellemex KnowHow PLUS"; }
          public static String folder { get => "Ellemex KnowHow PLUS"; }
        }
        public static class APPLICATION_id365
        {
          public static String id { get => "365"; }
          public static String name { get => "Ellemex DVD Player"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex DVD Player"; }
          public static String folder { get => "Ellemex 2027\\Ellemex DVD Player"; }
        }
        public static class APPLICATION_id366
        {
          public static String id { get => "366"; }
          public static String name { get => "Ellemex Motion Tracker"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex Motion Tracker"; }
          public static String folder { get => "Ellemex 2027\\Ellemex Motion Tracker"; }
        }
        public static class APPLICATION_id330
        {
          /// <summary>
          /// The id and paths equal the 2028 entry's, because the subkey has no generation segment.
          /// </summary>
          public static String id { get => "330"; }
          public static String name { get => "Ellemex Screen Recorder"; }
          public static String subkey { get => "Ellemex Screen Recorder"; }
          public static String folder { get => "Ellemex Screen Recorder"; }
        }
        public static class APPLICATION_id367
        {
          public static String id { get => "367"; }
          public static String name { get => "Ellemex AI Video Upscaler"; }
          public static String subkey { get => "Ellemex 2027\\Ellemex AI Video Upscaler"; }
          public static String folder { get => "Ellemex 2027\\Ellemex AI Video Upscaler"; }
        }
      }
    }

    public static partial class GENERATION_id2026
    {
      /// <summary>
      /// This class and its product line carry the partial modifier, so the compiler merges them
      /// with any other declarations of the same names. A member name repeated in another such
      /// declaration would not compile.
      /// </summary>
      public static String id { get => "2026"; }
      public static String name { get => "Ellemex 2026"; }
      public static partial class PRODUCT_LINE_Ellemex2026Suite
      {
        /// <summary>
        /// The id is one below the 2027 line's 1042.
        /// </summary>
        public static String id { get => "1041"; }
        public static String name { get => "Ellemex2026Suite"; }
        public static class FOLDERS /* LOCATIONS_OF_FILESYSTEM_OBJECTS */
        {
          public static String ALLUSERS { get => "Ellemex"; }
          public static String CURRENTUSER { get => "Ellemex"; }
          public static String SHARED_FOR_ALL { get => "Ellemex\\Shared"; }
          public static String SHARED_FOR_GENERATION { get => "Ellemex\\Ellemex 2026\\Shared"; }
        }
        public static class REGISTRY_SHARED_FOR_ALL
        {
          public static String HKLM { get => "Software\\Ellemex\\Shared"; }
          public static String HKCU { get => "Software\\Ellemex\\Shared"; }
        }
        public static class REGISTRY_SHARED_FOR_LINES
        {
          public static String HKLM { get => "Software\\Ellemex\\Ellemex 2026\\Shared"; }
          public static String HKCU { get => "Software\\Ellemex\\Ellemex 2026\\Shared"; }
        }
        public static class REGISTRY_SHARED_FOR_APPLICATIONS
        {
          /// <summary>
          /// Built from "Software\Ellemex", the generation name "Ellemex 2026", the line name
          /// "Ellemex2026Suite" and "Shared", joined in that order.
          /// </summary>
          public static String HKLM { get => "Software\\Ellemex\\Ellemex 2026\\Ellemex2026Suite\\Shared"; }
          public static String HKCU { get => "Software\\Ellemex\\Ellemex 2026\\Ellemex2026Suite\\Shared"; }
        }
        public static class REGISTRY_INSTALLATION
        {
          public static String HKLM { get => "Software\\Ellemex\\Ellemex 2026\\Installation"; }
          public static String HKCU { get => "Software\\Ellemex\\Ellemex 2026\\Installation"; }
        }
        public static class REGISTRY_APPLICATIONS
        {
          public static String HKLM { get => "Software\\Ellemex"; }
          public static String HKCU { get => "Software\\Ellemex"; }
        }
        public static class APPLICATION_id63
        {
          public static String id { get => "63"; }
          public static String name { get => "EllemexControlCenter"; }
          /// <summary>
          /// This matches the 2028 and 2027 entries with id 63 exactly, so all three resolve to the
          /// same key and folder.
          /// </summary>
          public static String subkey { get => "Ellemex ControlCenter"; }
          public static String folder { get => "Ellemex ControlCenter"; }
        }
        public static class APPLICATION_id99
        {
          public static String id { get => "99"; }
          public static String name { get => "EllemexBlurayPlayer"; }
          public static String subkey { get => "Ellemex Blu-ray Player"; }
          public static String folder { get => "Ellemex Blu-ray Player"; }
        }
        public static class APPLICATION_id128
        {
          public static String id { get => "128"; }
          public static String name { get => "EllemexCoverDesigner"; }
          public static String subkey { get => "Ellemex CoverDesigner"; }
          public static String folder { get => "Ellemex CoverDesigner"; }
        }
        public static class APPLICATION_id155
        {
          public static String id { get => "155"; }
          public static String name { get => "EllemexDisc2Device"; }
          public static String subkey { get => "Ellemex Disc2Device"; }
          public static String folder { get => "Ellemex Disc2Device"; }
        }
        public static class APPLICATION_id157
        {
          public static String id { get => "157"; }
          public static String name { get => "EllemexInfo"; }
          public static String subkey { get => "Ellemex Info"; }
          public static String folder { get => "Ellemex Info"; }
        }
        public static class APPLICATION_id332
        {
          /// <summary>
          /// This is the 2026 id for Burning ROM. Its subkey starts with "Ellemex 2026", which is
          /// why the id differs from those of the other generations.
          /// </summary>
          public static String id { get => "332"; }
          public static String name { get => "EllemexBurningROM"; }
          public static String subkey { get => "Ellemex 2026\\Ellemex Burning ROM"; }
          public static String folder { get => "Ellemex 2026\\Ellemex Burning ROM"; }
        }
        public static class APPLICATION_id333
        {
          public static String id { get => "333"; }
          public static String name { get => "EllemexExpress"; }
          /// <summary>
          /// The full key is Software\Ellemex\Ellemex 2026\Ellemex Express, under the same
          /// generation key as REGISTRY_INSTALLATION's Software\Ellemex\Ellemex 2026\Installation.
          /// </summary>
          public static String subkey { get => "Ellemex 2026\\Ellemex Express"; }
          public static String folder { get => "Ellemex 2026\\Ellemex Express"; }
        }
      }
    }
  }
}
