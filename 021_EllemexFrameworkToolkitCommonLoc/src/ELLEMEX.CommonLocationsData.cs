/*
 * Holds, as constant text, the registry key paths, folder paths and identifiers for several
 * releases of one application suite, grouped per release under one generation class. Each release
 * class has registry classes whose HKLM and HKCU getters return key paths with no hive prefix,
 * plus one nested class per application with an id, a name, a subkey and a folder. A caller
 * reaches a value through the full nesting, for example
 * ELLEMEX.GENERATION_id11.PRODUCT_LINE_Ellemex16Suite.APPLICATION_id158.subkey, and joins an
 * application subkey to its release's REGISTRY_APPLICATIONS root with a backslash. Every getter
 * returns a literal, so there is no shared state and no required call order.
 */
using System;

namespace Ellemex.Framework.Toolkit.CommonLocationsData {

  internal static partial class ELLEMEX {
    public static partial class GENERATION_id11 {
      public static partial class PRODUCT_LINE_Ellemex2017Suite {
        /// <summary>
        /// Key shared by the applications of this release. Its path has one level more than
        /// REGISTRY_APPLICATIONS: the release segment sits between the vendor root and Shared.
        /// </summary>
        public static class REGISTRY_SHARED_FOR_LINES {
          public static String HKLM {
            get {
              // A getter rather than a const, so the value cannot appear in a switch case label or
              // an attribute argument. Because it is a string literal, each call still yields the
              // same interned instance.
              return @"Software\Ellemex\Ellemex 2017\Shared";
            }
          }

          /// <summary>
          /// Returns the same text as HKLM. Neither getter reads the other, so a change meant for
          /// both hives has to be made in both places.
          /// </summary>
          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 2017\Shared";
            }
          }
        }

        /// <summary>
        /// Its path extends REGISTRY_SHARED_FOR_LINES by the suite segment placed before Shared.
        /// That makes the lines key an ancestor of this key rather than a sibling, so any recursive
        /// operation on the lines key also reaches this one.
        /// </summary>
        public static class REGISTRY_SHARED_FOR_APPLICATIONS {
          public static String HKLM {
            get {
              // The suite segment "Ellemex2017Suite" has no space, while the release segment
              // "Ellemex 2017" before it does. They are separate path parts, so neither can be
              // rebuilt from the other by dropping or adding a space.
              return @"Software\Ellemex\Ellemex 2017\Ellemex2017Suite\Shared";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 2017\Ellemex2017Suite\Shared";
            }
          }
        }

        /// <summary>
        /// The installation key and the shared key begin with the same release path and differ only
        /// in their last segment. A prefix test on the release path alone therefore matches both
        /// keys.
        /// </summary>
        public static class REGISTRY_INSTALLATION {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Ellemex 2017\Installation";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 2017\Installation";
            }
          }
        }

        /// <summary>
        /// The vendor root that each APPLICATION subkey is joined to. It has no release segment,
        /// which is why the per-release entries carry the release inside their own subkey.
        /// </summary>
        public static class REGISTRY_APPLICATIONS {
          public static String HKLM {
            get {
              return @"Software\Ellemex";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex";
            }
          }
        }

        /// <summary>
        /// In every release class, the number after APPLICATION_id in a class name equals the value
        /// returned by that class's id getter. Keeping that match for new entries lets a reader
        /// find an entry from its id.
        /// </summary>
        public static class APPLICATION_id63 {
          /// <summary>
          /// Ids are strings, so ordering is by character: under ordinal comparison "128" sorts
          /// before "99". Parse to an integer before any numeric comparison or range check.
          /// </summary>
          public static String id {
            get {
              return "63";
            }
          }

          /// <summary>
          /// A single run of letters with no spaces. Inserting one space after the vendor prefix
          /// happens to give the subkey for this entry, but that does not hold for every entry.
          /// </summary>
          public static String name {
            get {
              return "EllemexControlCenter";
            }
          }

          /// <summary>
          /// Has no release segment. Every release class that declares id 63 returns this same
          /// subkey, so all releases resolve it to one key under REGISTRY_APPLICATIONS, the root
          /// plus "\Ellemex ControlCenter".
          /// </summary>
          public static String subkey {
            get {
              return @"Ellemex ControlCenter";
            }
          }

          /// <summary>
          /// The folder has the same text as the subkey here, but the two are separate literals, so
          /// editing one leaves the other unchanged.
          /// </summary>
          public static String folder {
            get {
              return @"Ellemex ControlCenter";
            }
          }
        }

        /// <summary>
        /// Id 99 appears in every release class with this same name, subkey and folder, so it
        /// resolves to one key from any release.
        /// </summary>
        public static class APPLICATION_id99 {
          public static String id {
            get {
              return "99";
            }
          }

          /// <summary>
          /// Adding spaces to this name does not give the subkey. "Bluray" in the name becomes
          /// "Blu-ray" in the subkey, with a hyphen and a lowercase r, so name and subkey have to
          /// stay separate literals.
          /// </summary>
          public static String name {
            get {
              return "EllemexBlurayPlayer";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex Blu-ray Player";
            }
          }

          public static String folder {
            get {
              return @"Ellemex Blu-ray Player";
            }
          }
        }

        /// <summary>
        /// Id 128 appears in this class and in the 2016 class with identical values. In the classes
        /// shown, the ids that repeat across releases (63, 99, 128, 155, 157 and 176) each come
        /// with a subkey that has no release segment.
        /// </summary>
        public static class APPLICATION_id128 {
          public static String id {
            get {
              return "128";
            }
          }

          public static String name {
            get {
              return "EllemexCoverDesigner";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex CoverDesigner";
            }
          }

          public static String folder {
            get {
              return @"Ellemex CoverDesigner";
            }
          }
        }

        /// <summary>
        /// A shared id: 155 means the same name, subkey and folder in the 2017, 2016, 16 and 15
        /// classes.
        /// </summary>
        public static class APPLICATION_id155 {
          public static String id {
            get {
              return "155";
            }
          }

          public static String name {
            get {
              return "EllemexDisc2Device";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex Disc2Device";
            }
          }

          public static String folder {
            get {
              return @"Ellemex Disc2Device";
            }
          }
        }

        /// <summary>
        /// Another shared id. Id 157 returns the unprefixed subkey "Ellemex Info" in four release
        /// classes.
        /// </summary>
        public static class APPLICATION_id157 {
          public static String id {
            get {
              return "157";
            }
          }

          public static String name {
            get {
              return "EllemexInfo";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex Info";
            }
          }

          public static String folder {
            get {
              return @"Ellemex Info";
            }
          }
        }

        /// <summary>
        /// BurningROM has a different id in each release class: 181 here, 170 in 2016, 158 in 16
        /// and 145 in 15, while the name stays the same. The name is therefore not unique across
        /// releases, and a look-up by name alone cannot tell which release it means.
        /// </summary>
        public static class APPLICATION_id181 {
          public static String id {
            get {
              return "181";
            }
          }

          public static String name {
            get {
              return "EllemexBurningROM";
            }
          }

          public static String subkey {
            get {
              // The "Ellemex 2017" prefix keeps this key apart from the 2016, 16 and 15 copies,
              // because REGISTRY_APPLICATIONS is the same vendor root in every line. Joined to
              // that root with a backslash it gives "Software\Ellemex\Ellemex 2017\Ellemex Burning
              // ROM".
              return @"Ellemex 2017\Ellemex Burning ROM";
            }
          }

          /// <summary>
          /// Like the subkey, the folder starts with the release segment, so two releases installed
          /// side by side get separate folders.
          /// </summary>
          public static String folder {
            get {
              return @"Ellemex 2017\Ellemex Burning ROM";
            }
          }
        }

        /// <summary>
        /// The release segment leads both paths, followed by the vendor prefix, a space and the
        /// part of the name after that prefix.
        /// </summary>
        public static class APPLICATION_id182 {
          public static String id {
            get {
              return "182";
            }
          }

          public static String name {
            get {
              return "EllemexExpress";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 2017\Ellemex Express";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 2017\Ellemex Express";
            }
          }
        }

        /// <summary>
        /// The name "SelleVan" does not start with the vendor prefix and shares no word with its
        /// subkey and folder, which end in "Ellemex Vision". Neither a name-prefix look-up nor a
        /// rule that turns a name into a subkey finds this entry.
        /// </summary>
        public static class APPLICATION_id186 {
          public static String id {
            get {
              return "186";
            }
          }

          public static String name {
            get {
              return "SelleVan";
            }
          }

          public static String subkey {
            get {
              // Joined to REGISTRY_APPLICATIONS, this gives "Software\Ellemex\Ellemex 2017\Ellemex
              // Vision".
              return @"Ellemex 2017\Ellemex Vision";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 2017\Ellemex Vision";
            }
          }
        }

        /// <summary>
        /// Id 184 is declared after 186. Declaration order of these static classes carries no
        /// meaning, so a reader cannot rely on ids being in sequence.
        /// </summary>
        public static class APPLICATION_id184 {
          public static String id {
            get {
              return "184";
            }
          }

          public static String name {
            get {
              return "EllemexBurnRights";
            }
          }

          public static String subkey {
            get {
              // Splitting on the backslash gives two parts, release and application, while the
              // folder below gives three.
              return @"Ellemex 2017\Ellemex BurnRights";
            }
          }

          /// <summary>
          /// Unlike subkey, the folder has an extra "Ellemex Toolkit" level. The install folder
          /// therefore cannot be built from the registry subkey for this application, so keep the
          /// two values separate when editing.
          /// </summary>
          public static String folder {
            get {
              return @"Ellemex 2017\Ellemex Toolkit\Ellemex BurnRights";
            }
          }
        }

        /// <summary>
        /// Launcher keeps the same pattern as Express and BurningROM: two segments, identical for
        /// subkey and folder.
        /// </summary>
        public static class APPLICATION_id185 {
          public static String id {
            get {
              return "185";
            }
          }

          public static String name {
            get {
              return "EllemexLauncher";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 2017\Ellemex Launcher";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 2017\Ellemex Launcher";
            }
          }
        }

        /// <summary>
        /// Splitting either path on the backslash gives three parts (release, toolkit group,
        /// application), where most entries here give two.
        /// </summary>
        public static class APPLICATION_id188 {
          public static String id {
            get {
              return "188";
            }
          }

          public static String name {
            get {
              return "EllemexRescueAgent";
            }
          }

          public static String subkey {
            get {
              // RescueAgent sits under "Ellemex Toolkit" in both subkey and folder. BurnRights
              // differs: only its folder does.
              return @"Ellemex 2017\Ellemex Toolkit\Ellemex RescueAgent";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 2017\Ellemex Toolkit\Ellemex RescueAgent";
            }
          }
        }

        /// <summary>
        /// Recode is declared after 188 and before 176. Position means nothing here; only the id
        /// value identifies the entry.
        /// </summary>
        public static class APPLICATION_id187 {
          public static String id {
            get {
              return "187";
            }
          }

          public static String name {
            get {
              return "EllemexRecode";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 2017\Ellemex Recode";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 2017\Ellemex Recode";
            }
          }
        }

        /// <summary>
        /// Every value of this class equals those of APPLICATION_id176 in the 2016 class. Its
        /// subkey starts with an Affiliate segment instead of a release segment, so joined to the
        /// root it gives "Software\Ellemex\Affiliate\ixsavel" from either release.
        /// </summary>
        public static class APPLICATION_id176 {
          public static String id {
            get {
              return "176";
            }
          }

          public static String name {
            get {
              // This is the only name in these lines that does not start with "Ellemex". A look-up
              // by that prefix would skip it.
              return "IxsavelStubInstaller";
            }
          }

          public static String subkey {
            get {
              // The segment is lowercase "ixsavel", while the name starts with a capital I.
              // Registry paths on the platform compare case-insensitively, but an ordinal string
              // comparison between name and subkey text does not match.
              return @"Affiliate\ixsavel";
            }
          }

          public static String folder {
            get {
              return @"Affiliate\ixsavel";
            }
          }
        }

        /// <summary>
        /// Id 191 appears only in this release class. Its subkey and folder follow the
        /// release-first, two-segment pattern.
        /// </summary>
        public static class APPLICATION_id191 {
          public static String id {
            get {
              return "191";
            }
          }

          public static String name {
            get {
              return "EllemexMediaHome";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 2017\Ellemex MediaHome";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 2017\Ellemex MediaHome";
            }
          }
        }

        /// <summary>
        /// BackItUp appears in the 2017, 15 and 12 classes with ids 192, 148 and 126, each with its
        /// own release segment in subkey and folder.
        /// </summary>
        public static class APPLICATION_id192 {
          public static String id {
            get {
              return "192";
            }
          }

          public static String name {
            get {
              return "EllemexBackItUp";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 2017\Ellemex BackItUp";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 2017\Ellemex BackItUp";
            }
          }
        }
      }

      /// <summary>
      /// The 2016 line has its own product line id and name, and folder and registry paths keyed on
      /// the "Ellemex 2016" segment.
      /// </summary>
      public static class PRODUCT_LINE_Ellemex2016Suite {
        /// <summary>
        /// The release id has four digits, so it cannot equal any application id shown, none of
        /// which has more than three. It is compared as text like they are.
        /// </summary>
        public static String id {
          get {
            return "1031";
          }
        }

        /// <summary>
        /// Equals the part of the class name after PRODUCT_LINE_. The same holds for the 16, 15 and
        /// 12 classes.
        /// </summary>
        public static String name {
          get {
            return "Ellemex2016Suite";
          }
        }

        /// <summary>
        /// Relative folder names with no drive or root. ALLUSERS and CURRENTUSER hold the same
        /// vendor folder, so the base path each one is joined to decides where it ends up.
        /// </summary>
        public static class FOLDERS {
          public static String ALLUSERS {
            get {
              return @"Ellemex";
            }
          }

          public static String CURRENTUSER {
            get {
              return @"Ellemex";
            }
          }

          /// <summary>
          /// The same text in every release class that declares it, so anything stored here is seen
          /// by all releases, while SHARED_FOR_GENERATION changes per release.
          /// </summary>
          public static String SHARED_FOR_ALL {
            get {
              return @"Ellemex\Shared";
            }
          }

          /// <summary>
          /// Putting "Software\" in front gives exactly REGISTRY_SHARED_FOR_LINES.HKLM of this
          /// class: "Software\" + @"Ellemex\Ellemex 2016\Shared" = @"Software\Ellemex\Ellemex
          /// 2016\Shared".
          /// </summary>
          public static String SHARED_FOR_GENERATION {
            get {
              return @"Ellemex\Ellemex 2016\Shared";
            }
          }
        }

        /// <summary>
        /// The registry counterpart of FOLDERS.SHARED_FOR_ALL with "Software\" in front. It is
        /// identical in every release class that declares it, so all releases read and write the
        /// same key.
        /// </summary>
        public static class REGISTRY_SHARED_FOR_ALL {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Shared";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Shared";
            }
          }
        }

        /// <summary>
        /// Sits one level below the vendor root under the release segment. Both hive getters return
        /// this text.
        /// </summary>
        public static class REGISTRY_SHARED_FOR_LINES {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Ellemex 2016\Shared";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 2016\Shared";
            }
          }
        }

        public static class REGISTRY_SHARED_FOR_APPLICATIONS {
          public static String HKLM {
            get {
              // The suite segment here matches the name value "Ellemex2016Suite" of this line. The
              // release segment before it keeps its space.
              return @"Software\Ellemex\Ellemex 2016\Ellemex2016Suite\Shared";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 2016\Ellemex2016Suite\Shared";
            }
          }
        }

        /// <summary>
        /// The release segment appears here, in REGISTRY_SHARED_FOR_LINES, in
        /// REGISTRY_SHARED_FOR_APPLICATIONS and in the per-release subkeys. Changing it in only
        /// some of them would spread one release's data over two release keys.
        /// </summary>
        public static class REGISTRY_INSTALLATION {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Ellemex 2016\Installation";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 2016\Installation";
            }
          }
        }

        /// <summary>
        /// The same vendor root as in every other release class. The release is carried only by the
        /// application subkeys joined to it.
        /// </summary>
        public static class REGISTRY_APPLICATIONS {
          public static String HKLM {
            get {
              return @"Software\Ellemex";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex";
            }
          }
        }

        /// <summary>
        /// Shared id 63, with the same four values as in the 2017 class, so both releases resolve
        /// to one key.
        /// </summary>
        public static class APPLICATION_id63 {
          public static String id {
            get {
              return "63";
            }
          }

          public static String name {
            get {
              return "EllemexControlCenter";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex ControlCenter";
            }
          }

          public static String folder {
            get {
              return @"Ellemex ControlCenter";
            }
          }
        }

        /// <summary>
        /// Shared id 99. The hyphenated "Blu-ray" again keeps the subkey from being derivable from
        /// the name.
        /// </summary>
        public static class APPLICATION_id99 {
          public static String id {
            get {
              return "99";
            }
          }

          public static String name {
            get {
              return "EllemexBlurayPlayer";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex Blu-ray Player";
            }
          }

          public static String folder {
            get {
              return @"Ellemex Blu-ray Player";
            }
          }
        }

        /// <summary>
        /// Shared id 128, with the same unprefixed subkey as in the 2017 class.
        /// </summary>
        public static class APPLICATION_id128 {
          public static String id {
            get {
              return "128";
            }
          }

          public static String name {
            get {
              return "EllemexCoverDesigner";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex CoverDesigner";
            }
          }

          public static String folder {
            get {
              return @"Ellemex CoverDesigner";
            }
          }
        }

        /// <summary>
        /// Shared id 155. Its subkey has no release segment, unlike the per-release entries below
        /// it.
        /// </summary>
        public static class APPLICATION_id155 {
          public static String id {
            get {
              return "155";
            }
          }

          public static String name {
            get {
              return "EllemexDisc2Device";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex Disc2Device";
            }
          }

          public static String folder {
            get {
              return @"Ellemex Disc2Device";
            }
          }
        }

        /// <summary>
        /// Shared id 157, identical to the entries in the 2017, 16 and 15 classes.
        /// </summary>
        public static class APPLICATION_id157 {
          public static String id {
            get {
              return "157";
            }
          }

          public static String name {
            get {
              return "EllemexInfo";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex Info";
            }
          }

          public static String folder {
            get {
              return @"Ellemex Info";
            }
          }
        }

        /// <summary>
        /// This release's per-release ids are 170, 171, 172, 173, 174, 175 and 178. The shared id
        /// 176 falls inside that range but keeps its unprefixed Affiliate subkey.
        /// </summary>
        public static class APPLICATION_id170 {
          public static String id {
            get {
              return "170";
            }
          }

          public static String name {
            get {
              return "EllemexBurningROM";
            }
          }

          public static String subkey {
            get {
              // Joined to REGISTRY_APPLICATIONS with a backslash this gives
              // "Software\Ellemex\Ellemex 2016\Ellemex Burning ROM". Only the release prefix
              // separates it from the 2017 entry.
              return @"Ellemex 2016\Ellemex Burning ROM";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 2016\Ellemex Burning ROM";
            }
          }
        }

        /// <summary>
        /// Same name as APPLICATION_id182 in the 2017 class. Only the id and the release segment
        /// differ.
        /// </summary>
        public static class APPLICATION_id171 {
          public static String id {
            get {
              return "171";
            }
          }

          public static String name {
            get {
              return "EllemexExpress";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 2016\Ellemex Express";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 2016\Ellemex Express";
            }
          }
        }

        /// <summary>
        /// Same name "SelleVan" as the 2017 entry with id 186, mapped to "Ellemex Vision" under
        /// this release's segment.
        /// </summary>
        public static class APPLICATION_id173 {
          public static String id {
            get {
              return "173";
            }
          }

          public static String name {
            get {
              return "SelleVan";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 2016\Ellemex Vision";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 2016\Ellemex Vision";
            }
          }
        }

        /// <summary>
        /// Id 178 is declared between 173 and 174. A look-up has to go by id value, not by
        /// position.
        /// </summary>
        public static class APPLICATION_id178 {
          public static String id {
            get {
              return "178";
            }
          }

          public static String name {
            get {
              return "EllemexBurnRights";
            }
          }

          public static String subkey {
            get {
              // Two segments, while the folder has three. A routine that maps this subkey to its
              // folder by reusing the text gets the wrong folder for this entry only.
              return @"Ellemex 2016\Ellemex BurnRights";
            }
          }

          /// <summary>
          /// As in the 2017 line, only the folder goes through "Ellemex Toolkit"; the subkey sits
          /// directly under the release folder.
          /// </summary>
          public static String folder {
            get {
              return @"Ellemex 2016\Ellemex Toolkit\Ellemex BurnRights";
            }
          }
        }

        /// <summary>
        /// Launcher, with two segments, identical for subkey and folder.
        /// </summary>
        public static class APPLICATION_id174 {
          public static String id {
            get {
              return "174";
            }
          }

          public static String name {
            get {
              return "EllemexLauncher";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 2016\Ellemex Launcher";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 2016\Ellemex Launcher";
            }
          }
        }

        /// <summary>
        /// Joined to REGISTRY_APPLICATIONS, the key is "Software\Ellemex\Ellemex 2016\Ellemex
        /// Toolkit\Ellemex RescueAgent", four levels below Software.
        /// </summary>
        public static class APPLICATION_id175 {
          public static String id {
            get {
              return "175";
            }
          }

          public static String name {
            get {
              return "EllemexRescueAgent";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 2016\Ellemex Toolkit\Ellemex RescueAgent";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 2016\Ellemex Toolkit\Ellemex RescueAgent";
            }
          }
        }

        /// <summary>
        /// Recode, declared last among the per-release entries, though its id 172 is not the
        /// highest.
        /// </summary>
        public static class APPLICATION_id172 {
          public static String id {
            get {
              return "172";
            }
          }

          public static String name {
            get {
              return "EllemexRecode";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 2016\Ellemex Recode";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 2016\Ellemex Recode";
            }
          }
        }

        /// <summary>
        /// Identical in all four values to the 2017 class's APPLICATION_id176. Editing one without
        /// the other would make the two releases resolve this entry to different keys.
        /// </summary>
        public static class APPLICATION_id176 {
          public static String id {
            get {
              return "176";
            }
          }

          public static String name {
            get {
              return "IxsavelStubInstaller";
            }
          }

          public static String subkey {
            get {
              return @"Affiliate\ixsavel";
            }
          }

          public static String folder {
            get {
              return @"Affiliate\ixsavel";
            }
          }
        }
      }

      /// <summary>
      /// The 16 line has the same layout as the 2016 line, with "Ellemex 16" as the release
      /// segment.
      /// </summary>
      public static class PRODUCT_LINE_Ellemex16Suite {
        /// <summary>
        /// Four-digit release id, as text.
        /// </summary>
        public static String id {
          get {
            return "1030";
          }
        }

        /// <summary>
        /// Equals the suite segment used in this class's REGISTRY_SHARED_FOR_APPLICATIONS paths.
        /// </summary>
        public static String name {
          get {
            return "Ellemex16Suite";
          }
        }

        /// <summary>
        /// Differs from the 2016 FOLDERS only in SHARED_FOR_GENERATION, whose release segment is
        /// "Ellemex 16"; the other three values have the same text.
        /// </summary>
        public static class FOLDERS {
          public static String ALLUSERS {
            get {
              return @"Ellemex";
            }
          }

          public static String CURRENTUSER {
            get {
              return @"Ellemex";
            }
          }

          public static String SHARED_FOR_ALL {
            get {
              return @"Ellemex\Shared";
            }
          }

          /// <summary>
          /// Shares its release segment with every per-release subkey in this class, so data of
          /// this release stays under one release folder name.
          /// </summary>
          public static String SHARED_FOR_GENERATION {
            get {
              return @"Ellemex\Ellemex 16\Shared";
            }
          }
        }

        /// <summary>
        /// The same text as the 2016 and 15 classes' REGISTRY_SHARED_FOR_ALL, so this key is shared
        /// across releases.
        /// </summary>
        public static class REGISTRY_SHARED_FOR_ALL {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Shared";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Shared";
            }
          }
        }

        /// <summary>
        /// Worked example: "Software\" + FOLDERS.SHARED_FOR_GENERATION = "Software\" +
        /// @"Ellemex\Ellemex 16\Shared" = this value.
        /// </summary>
        public static class REGISTRY_SHARED_FOR_LINES {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Ellemex 16\Shared";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 16\Shared";
            }
          }
        }

        public static class REGISTRY_SHARED_FOR_APPLICATIONS {
          public static String HKLM {
            get {
              // The suite segment matches the name value "Ellemex16Suite". The release segment
              // "Ellemex 16" keeps its space.
              return @"Software\Ellemex\Ellemex 16\Ellemex16Suite\Shared";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 16\Ellemex16Suite\Shared";
            }
          }
        }

        /// <summary>
        /// Release-specific installation key, a sibling of the Shared key under "Ellemex 16".
        /// </summary>
        public static class REGISTRY_INSTALLATION {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Ellemex 16\Installation";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 16\Installation";
            }
          }
        }

        /// <summary>
        /// The vendor root again. Joined to APPLICATION_id158.subkey it gives the path quoted for
        /// that entry.
        /// </summary>
        public static class REGISTRY_APPLICATIONS {
          public static String HKLM {
            get {
              return @"Software\Ellemex";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex";
            }
          }
        }

        /// <summary>
        /// Shared id 63 with its unprefixed subkey, so this release resolves to the same key as the
        /// others.
        /// </summary>
        public static class APPLICATION_id63 {
          public static String id {
            get {
              return "63";
            }
          }

          public static String name {
            get {
              return "EllemexControlCenter";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex ControlCenter";
            }
          }

          public static String folder {
            get {
              return @"Ellemex ControlCenter";
            }
          }
        }

        /// <summary>
        /// Shared id 99, with the same values as in each other release class.
        /// </summary>
        public static class APPLICATION_id99 {
          public static String id {
            get {
              return "99";
            }
          }

          public static String name {
            get {
              return "EllemexBlurayPlayer";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex Blu-ray Player";
            }
          }

          public static String folder {
            get {
              return @"Ellemex Blu-ray Player";
            }
          }
        }

        /// <summary>
        /// Shared id 155. Like the other repeated ids, it comes with a subkey that has no release
        /// segment.
        /// </summary>
        public static class APPLICATION_id155 {
          public static String id {
            get {
              return "155";
            }
          }

          public static String name {
            get {
              return "EllemexDisc2Device";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex Disc2Device";
            }
          }

          public static String folder {
            get {
              return @"Ellemex Disc2Device";
            }
          }
        }

        /// <summary>
        /// Shared id 157, the same "Ellemex Info" subkey and folder.
        /// </summary>
        public static class APPLICATION_id157 {
          public static String id {
            get {
              return "157";
            }
          }

          public static String name {
            get {
              return "EllemexInfo";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex Info";
            }
          }

          public static String folder {
            get {
              return @"Ellemex Info";
            }
          }
        }

        /// <summary>
        /// This release's per-release ids are 158, 159, 161, 162, 163, 165 and 166, each paired
        /// with a subkey under "Ellemex 16".
        /// </summary>
        public static class APPLICATION_id158 {
          public static String id {
            get {
              return "158";
            }
          }

          public static String name {
            get {
              return "EllemexBurningROM";
            }
          }

          public static String subkey {
            get {
              // The prefix here is "Ellemex 16", not "Ellemex 2016". The two releases use
              // different folder segments, so joined to the root this gives
              // "Software\Ellemex\Ellemex 16\Ellemex Burning ROM".
              return @"Ellemex 16\Ellemex Burning ROM";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 16\Ellemex Burning ROM";
            }
          }
        }

        /// <summary>
        /// Express under this release's segment. The name matches the 2017 and 2016 entries, while
        /// the id differs.
        /// </summary>
        public static class APPLICATION_id159 {
          public static String id {
            get {
              return "159";
            }
          }

          public static String name {
            get {
              return "EllemexExpress";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 16\Ellemex Express";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 16\Ellemex Express";
            }
          }
        }

        /// <summary>
        /// "SelleVan" again, mapped to "Ellemex Vision" under "Ellemex 16".
        /// </summary>
        public static class APPLICATION_id163 {
          public static String id {
            get {
              return "163";
            }
          }

          public static String name {
            get {
              return "SelleVan";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 16\Ellemex Vision";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 16\Ellemex Vision";
            }
          }
        }

        /// <summary>
        /// The subkey has two segments and the folder three. The doc comment on folder gives the
        /// reason they are kept apart.
        /// </summary>
        public static class APPLICATION_id165 {
          public static String id {
            get {
              return "165";
            }
          }

          public static String name {
            get {
              return "EllemexBurnRights";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 16\Ellemex BurnRights";
            }
          }

          /// <summary>
          /// The folder has an extra "Ellemex Toolkit" level that the subkey lacks, as in the other
          /// releases.
          /// </summary>
          public static String folder {
            get {
              return @"Ellemex 16\Ellemex Toolkit\Ellemex BurnRights";
            }
          }
        }

        /// <summary>
        /// Launcher, with subkey and folder identical.
        /// </summary>
        public static class APPLICATION_id166 {
          public static String id {
            get {
              return "166";
            }
          }

          public static String name {
            get {
              return "EllemexLauncher";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 16\Ellemex Launcher";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 16\Ellemex Launcher";
            }
          }
        }

        /// <summary>
        /// Id 161 is declared after 166. Order carries no meaning.
        /// </summary>
        public static class APPLICATION_id161 {
          public static String id {
            get {
              return "161";
            }
          }

          public static String name {
            get {
              return "EllemexRescueAgent";
            }
          }

          /// <summary>
          /// The toolkit group appears in both paths, so subkey and folder match, unlike
          /// BurnRights.
          /// </summary>
          public static String subkey {
            get {
              return @"Ellemex 16\Ellemex Toolkit\Ellemex RescueAgent";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 16\Ellemex Toolkit\Ellemex RescueAgent";
            }
          }
        }

        /// <summary>
        /// Recode, the only entry in this file whose getters use ordinary escaped literals instead
        /// of verbatim ones.
        /// </summary>
        public static class APPLICATION_id162 {
          public static String id {
            get {
              return "162";
            }
          }

          public static String name {
            get {
              return "EllemexRecode";
            }
          }

          public static String subkey {
            get {
              // In a regular literal, \\ stands for one backslash, so this text equals the
              // verbatim form used elsewhere, with a single separator. Rewriting it as @"..." with
              // \\ left in would produce two backslashes and an empty path segment.
              return "Ellemex 16\\Ellemex Recode";
            }
          }

          public static String folder {
            get {
              // Same escaping as the subkey above. The two getters have to keep matching forms, or
              // folder and subkey would diverge.
              return "Ellemex 16\\Ellemex Recode";
            }
          }
        }
      }

      /// <summary>
      /// The 15 line has the same layout, with "Ellemex 15" as the release segment.
      /// </summary>
      public static class PRODUCT_LINE_Ellemex15Suite {
        /// <summary>
        /// Four-digit release id, kept as text.
        /// </summary>
        public static String id {
          get {
            return "1028";
          }
        }

        /// <summary>
        /// Equals the suite segment in this class's REGISTRY_SHARED_FOR_APPLICATIONS below.
        /// </summary>
        public static String name {
          get {
            return "Ellemex15Suite";
          }
        }

        /// <summary>
        /// The same vendor folder for ALLUSERS and CURRENTUSER. Only SHARED_FOR_GENERATION carries
        /// the "Ellemex 15" segment.
        /// </summary>
        public static class FOLDERS {
          public static String ALLUSERS {
            get {
              return @"Ellemex";
            }
          }

          public static String CURRENTUSER {
            get {
              return @"Ellemex";
            }
          }

          public static String SHARED_FOR_ALL {
            get {
              return @"Ellemex\Shared";
            }
          }

          /// <summary>
          /// "Software\" in front of this value gives REGISTRY_SHARED_FOR_LINES.HKLM of this class.
          /// </summary>
          public static String SHARED_FOR_GENERATION {
            get {
              return @"Ellemex\Ellemex 15\Shared";
            }
          }
        }

        /// <summary>
        /// The cross-release key, with the same text as in the 2016, 16 and 12 classes.
        /// </summary>
        public static class REGISTRY_SHARED_FOR_ALL {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Shared";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Shared";
            }
          }
        }

        /// <summary>
        /// Release-level shared key under "Ellemex 15".
        /// </summary>
        public static class REGISTRY_SHARED_FOR_LINES {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Ellemex 15\Shared";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 15\Shared";
            }
          }
        }

        /// <summary>
        /// The suite segment Ellemex15Suite equals this class's name value. Renaming the release
        /// means editing both the name and these two getters.
        /// </summary>
        public static class REGISTRY_SHARED_FOR_APPLICATIONS {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Ellemex 15\Ellemex15Suite\Shared";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 15\Ellemex15Suite\Shared";
            }
          }
        }

        /// <summary>
        /// The installation key for this release, a sibling of its Shared key.
        /// </summary>
        public static class REGISTRY_INSTALLATION {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Ellemex 15\Installation";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 15\Installation";
            }
          }
        }

        /// <summary>
        /// The vendor root. Each per-release subkey in this class starts with "Ellemex 15".
        /// </summary>
        public static class REGISTRY_APPLICATIONS {
          public static String HKLM {
            get {
              return @"Software\Ellemex";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex";
            }
          }
        }

        /// <summary>
        /// Shared id 63, resolving to the same key as in every other release.
        /// </summary>
        public static class APPLICATION_id63 {
          public static String id {
            get {
              return "63";
            }
          }

          public static String name {
            get {
              return "EllemexControlCenter";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex ControlCenter";
            }
          }

          public static String folder {
            get {
              return @"Ellemex ControlCenter";
            }
          }
        }

        /// <summary>
        /// Shared id 99, with the same values as in each other release class.
        /// </summary>
        public static class APPLICATION_id99 {
          public static String id {
            get {
              return "99";
            }
          }

          public static String name {
            get {
              return "EllemexBlurayPlayer";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex Blu-ray Player";
            }
          }

          public static String folder {
            get {
              return @"Ellemex Blu-ray Player";
            }
          }
        }

        /// <summary>
        /// This release's per-release ids run from 145 through 151, plus 153 and 154, each with a
        /// subkey under "Ellemex 15".
        /// </summary>
        public static class APPLICATION_id145 {
          public static String id {
            get {
              return "145";
            }
          }

          public static String name {
            get {
              return "EllemexBurningROM";
            }
          }

          public static String subkey {
            get {
              // Joined to REGISTRY_APPLICATIONS this gives "Software\Ellemex\Ellemex 15\Ellemex
              // Burning ROM".
              return @"Ellemex 15\Ellemex Burning ROM";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 15\Ellemex Burning ROM";
            }
          }
        }

        /// <summary>
        /// Express under "Ellemex 15". Subkey and folder are identical.
        /// </summary>
        public static class APPLICATION_id146 {
          public static String id {
            get {
              return "146";
            }
          }

          public static String name {
            get {
              return "EllemexExpress";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 15\Ellemex Express";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 15\Ellemex Express";
            }
          }
        }

        /// <summary>
        /// "SelleVan" again, with its subkey ending in "Ellemex Vision".
        /// </summary>
        public static class APPLICATION_id147 {
          public static String id {
            get {
              return "147";
            }
          }

          public static String name {
            get {
              return "SelleVan";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 15\Ellemex Vision";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 15\Ellemex Vision";
            }
          }
        }

        /// <summary>
        /// BackItUp under this release, with id 148, different from 192 in the 2017 class and 126
        /// in the 12 class.
        /// </summary>
        public static class APPLICATION_id148 {
          public static String id {
            get {
              return "148";
            }
          }

          public static String name {
            get {
              return "EllemexBackItUp";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 15\Ellemex BackItUp";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 15\Ellemex BackItUp";
            }
          }
        }

        public static class APPLICATION_id149 {
          public static String id {
            get {
              return "149";
            }
          }

          public static String name {
            get {
              // This name does not start with "Ellemex" either, while its subkey and folder still
              // sit under "Ellemex 15". A look-up by name prefix would miss it.
              return "WelcomeToEllemex";
            }
          }

          /// <summary>
          /// The application segment is "Ellemex Welcome", not a rearranged form of the name, so
          /// this entry's key can only come from this getter.
          /// </summary>
          public static String subkey {
            get {
              return @"Ellemex 15\Ellemex Welcome";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 15\Ellemex Welcome";
            }
          }
        }

        /// <summary>
        /// BurnRights: a subkey with two segments and a folder with three, as in the other
        /// releases.
        /// </summary>
        public static class APPLICATION_id150 {
          public static String id {
            get {
              return "150";
            }
          }

          public static String name {
            get {
              return "EllemexBurnRights";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 15\Ellemex BurnRights";
            }
          }

          /// <summary>
          /// Only the folder has the "Ellemex Toolkit" level; the subkey does not, so the two paths
          /// differ by one segment.
          /// </summary>
          public static String folder {
            get {
              return @"Ellemex 15\Ellemex Toolkit\Ellemex BurnRights";
            }
          }
        }

        /// <summary>
        /// Launcher under "Ellemex 15", with identical subkey and folder.
        /// </summary>
        public static class APPLICATION_id151 {
          public static String id {
            get {
              return "151";
            }
          }

          public static String name {
            get {
              return "EllemexLauncher";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 15\Ellemex Launcher";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 15\Ellemex Launcher";
            }
          }
        }

        /// <summary>
        /// The toolkit group appears in both the subkey and the folder.
        /// </summary>
        public static class APPLICATION_id153 {
          public static String id {
            get {
              return "153";
            }
          }

          public static String name {
            get {
              return "EllemexRescueAgent";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 15\Ellemex Toolkit\Ellemex RescueAgent";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 15\Ellemex Toolkit\Ellemex RescueAgent";
            }
          }
        }

        /// <summary>
        /// Recode with id 154. Name and application segment match the other releases.
        /// </summary>
        public static class APPLICATION_id154 {
          public static String id {
            get {
              return "154";
            }
          }

          public static String name {
            get {
              return "EllemexRecode";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex 15\Ellemex Recode";
            }
          }

          public static String folder {
            get {
              return @"Ellemex 15\Ellemex Recode";
            }
          }
        }

        /// <summary>
        /// Shared id 155, declared here after the per-release entries. Its subkey still has no
        /// release segment.
        /// </summary>
        public static class APPLICATION_id155 {
          public static String id {
            get {
              return "155";
            }
          }

          public static String name {
            get {
              return "EllemexDisc2Device";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex Disc2Device";
            }
          }

          public static String folder {
            get {
              return @"Ellemex Disc2Device";
            }
          }
        }

        /// <summary>
        /// Shared id 157, with the same four values as in the 2017, 2016 and 16 classes.
        /// </summary>
        public static class APPLICATION_id157 {
          public static String id {
            get {
              return "157";
            }
          }

          public static String name {
            get {
              return "EllemexInfo";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex Info";
            }
          }

          public static String folder {
            get {
              return @"Ellemex Info";
            }
          }
        }
      }

      public static partial class PRODUCT_LINE_Ellemex12Suite {
        /// <summary>
        /// The 12 line has the same layout as the later lines, with "Ellemex 12" as the release
        /// segment.
        /// </summary>
        public static String id {
          // Four-digit release id, like the other release classes, returned as text.
          get {
            return "1025";
          }
        }

        /// <summary>
        /// Equals the part of the class name after PRODUCT_LINE_ and the suite segment in
        /// REGISTRY_SHARED_FOR_APPLICATIONS.
        /// </summary>
        public static String name {
          get {
            return "Ellemex12Suite";
          }
        }

        /// <summary>
        /// The same layout as the other FOLDERS classes. Only SHARED_FOR_GENERATION names "Ellemex
        /// 12".
        /// </summary>
        public static class FOLDERS {
          public static String ALLUSERS {
            get {
              return @"Ellemex";
            }
          }

          public static String CURRENTUSER {
            get {
              return @"Ellemex";
            }
          }

          public static String SHARED_FOR_ALL {
            get {
              return @"Ellemex\Shared";
            }
          }

          public static String SHARED_FOR_GENERATION {
            get {
              // Prefixed with "Software\", this gives REGISTRY_SHARED_FOR_LINES.HKLM of this
              // class.
              return @"Ellemex\Ellemex 12\Shared";
            }
          }
        }

        /// <summary>
        /// The cross-release key, with the same text as in the 2016, 16 and 15 classes.
        /// </summary>
        public static class REGISTRY_SHARED_FOR_ALL {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Shared";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Shared";
            }
          }
        }

        /// <summary>
        /// Release-level shared key under "Ellemex 12".
        /// </summary>
        public static class REGISTRY_SHARED_FOR_LINES {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Ellemex 12\Shared";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 12\Shared";
            }
          }
        }

        /// <summary>
        /// The suite segment Ellemex12Suite equals this class's name value.
        /// </summary>
        public static class REGISTRY_SHARED_FOR_APPLICATIONS {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Ellemex 12\Ellemex12Suite\Shared";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 12\Ellemex12Suite\Shared";
            }
          }
        }

        /// <summary>
        /// The installation key for this release, a sibling of the Shared key.
        /// </summary>
        public static class REGISTRY_INSTALLATION {
          public static String HKLM {
            get {
              return @"Software\Ellemex\Ellemex 12\Installation";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex\Ellemex 12\Installation";
            }
          }
        }

        /// <summary>
        /// The vendor root that "Ellemex 12\Ellemex BackItUp" is joined to.
        /// </summary>
        public static class REGISTRY_APPLICATIONS {
          public static String HKLM {
            get {
              return @"Software\Ellemex";
            }
          }

          public static String HKCU {
            get {
              return @"Software\Ellemex";
            }
          }
        }

        /// <summary>
        /// Shared id 63, which is present in all five release classes.
        /// </summary>
        public static class APPLICATION_id63 {
          public static String id {
            get {
              return "63";
            }
          }

          public static String name {
            get {
              return "EllemexControlCenter";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex ControlCenter";
            }
          }

          public static String folder {
            get {
              return @"Ellemex ControlCenter";
            }
          }
        }

        /// <summary>
        /// Shared id 99, also present in all five release classes, with identical values.
        /// </summary>
        public static class APPLICATION_id99 {
          public static String id {
            get {
              return "99";
            }
          }

          public static String name {
            get {
              return "EllemexBlurayPlayer";
            }
          }

          public static String subkey {
            get {
              return @"Ellemex Blu-ray Player";
            }
          }

          public static String folder {
            get {
              return @"Ellemex Blu-ray Player";
            }
          }
        }

        /// <summary>
        /// BackItUp with id 126, its third id across the releases after 148 and 192.
        /// </summary>
        public static class APPLICATION_id126 {
          public static String id {
            get {
              return "126";
            }
          }

          public static String name {
            get {
              return "EllemexBackItUp";
            }
          }

          public static String subkey {
            get {
              // Joined to REGISTRY_APPLICATIONS this gives "Software\Ellemex\Ellemex 12\Ellemex
              // BackItUp".
              return @"Ellemex 12\Ellemex BackItUp";
            }
          }

          /// <summary>
          /// Identical to the subkey, starting with "Ellemex 12".
          /// </summary>
          public static String folder {
            get {
              return @"Ellemex 12\Ellemex BackItUp";
            }
          }
        }

        public static partial class APPLICATION_id127 {
          /// <summary>
          /// Returns "127", matching the number in the class name as every other entry does.
          /// </summary>
          public static String id {
            get {
              return "127";
            }
          }
        }
      }
    }
  }
}
