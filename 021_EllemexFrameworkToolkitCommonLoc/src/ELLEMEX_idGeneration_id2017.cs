/*
 * Declares the 2017 generation and its one product line as fixed lookup data. Every static
 * property returns a literal folder name or a registry path relative to a hive, and nothing is
 * computed or stored. The paths nest from the top folder to the generation and then to the line.
 * As a result, the "Ellemex 2017" segment recurs in several classes and must be edited in all of
 * them together.
 */
namespace Ellemex.Framework.Toolkit.CommonLocationsData {
    internal static partial class ELLEMEX {
        public static partial class GENERATION_id2017 {
            public static string id { get { return "2017"; } }
            public static string name { get { return "Ellemex 2017"; } }

            public static partial class PRODUCT_LINE_Ellemex2017Suite {
                public static string id { get { return "1032"; } }
                public static string name { get { return "Ellemex2017Suite"; } }

                public static class FOLDERS {
                    public static string ALLUSERS { get { return @"Ellemex"; } }
                    public static string CURRENTUSER { get { return @"Ellemex"; } }
                    /// <summary>
                    /// Folder values are relative, with no drive or base directory. This one has no
                    /// generation segment, so the 2018 and 2019 classes return the same text.
                    /// </summary>
                    public static string SHARED_FOR_ALL { get { return @"Ellemex\Shared"; } }
                    public static string SHARED_FOR_GENERATION { get { return @"Ellemex\Ellemex 2017\Shared"; } }
                }

                public static class REGISTRY_SHARED_FOR_ALL {
                    public static string HKLM { get { return @"Software\Ellemex\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Shared"; } }
                }

                public static class REGISTRY_SHARED_FOR_LINES {
                    /// <summary>
                    /// HKLM and HKCU return the same path; only the hive it is opened under makes
                    /// it machine-wide or per-user.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2017\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2017\Shared"; } }
                }

                public static class REGISTRY_SHARED_FOR_APPLICATIONS {
                    /// <summary>
                    /// The segment after the generation is the line's name, "Ellemex2017Suite",
                    /// written with no space.
                    /// </summary>
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2017\Ellemex2017Suite\Shared"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2017\Ellemex2017Suite\Shared"; } }
                }

                /// <summary>
                /// This key sits at generation level, not under "Ellemex2017Suite".
                /// </summary>
                public static class REGISTRY_INSTALLATION {
                    public static string HKLM { get { return @"Software\Ellemex\Ellemex 2017\Installation"; } }
                    public static string HKCU { get { return @"Software\Ellemex\Ellemex 2017\Installation"; } }
                }
            }
        }
    }
}
