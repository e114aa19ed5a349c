using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;

namespace Ellemex.Framework.Toolkit
{
    internal static partial class EllemexSXS
    {
        #region Attributes
        private const string FamilyLanguageValueName = "FamilyLanguage";
        private const string DisableMUIValueName = "DisableMUI";
        private static readonly IDictionary<string, Generation> configuration;
        #endregion

        #region Construction
        ///<summary>
        ///Fills the configuration from the common locations catalogue: generations by id, their
        ///product lines by name, each with its registry key shared for all.
        ///</summary>
        static EllemexSXS()
        {
            configuration = new Dictionary<string, Generation>();
            foreach (var generationType in typeof(CommonLocationsData.ELLEMEX).GetNestedTypes().Where(t => t.Name.StartsWith("GENERATION_id")))
            {
                var generation = new Generation
                {
                    Id = CatalogueValue(generationType, "id") ?? generationType.Name.Substring("GENERATION_id".Length),
                    Name = CatalogueValue(generationType, "name"),
                    ProductLines = new Dictionary<string, ProductLine>()
                };
                foreach (var lineType in generationType.GetNestedTypes().Where(t => t.Name.StartsWith("PRODUCT_LINE_")))
                {
                    var sharedForAll = lineType.GetNestedType("REGISTRY_SHARED_FOR_ALL");
                    generation.ProductLines[CatalogueValue(lineType, "name") ?? lineType.Name.Substring("PRODUCT_LINE_".Length)] = new ProductLine
                    {
                        Id = CatalogueValue(lineType, "id"),
                        Name = CatalogueValue(lineType, "name"),
                        Registry = new Registry
                        {
                            Shared = new SharedRegistry
                            {
                                ForAll = new RegistryKeys { CurrentUser = CatalogueValue(sharedForAll, "HKCU"), LocalMachine = CatalogueValue(sharedForAll, "HKLM") }
                            }
                        }
                    };
                }
                configuration[generation.Id] = generation;
            }
        }

        private static string CatalogueValue(System.Type type, string name)
        {
            return type?.GetProperty(name, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static)?.GetValue(null, null) as string;
        }
        #endregion

        #region Methods
        ///<summary>
        ///Returns the family language of the given product from product configuration.
        ///The language configured in HKCU or as fallback in HKLM will be retrieved.
        ///If neither can be found null will be returned.
        ///</summary>
        public static string GetFamilyLanguage(string generation, string productLine)
        {
            // Unknown generation or product line names throw rather than returning a default, so
            // typos surface to the caller.
            if (!configuration.ContainsKey(generation)) throw new System.ArgumentException("EllemexSXS.GetFamilyLanguage: Generation not found.", "generation");
            var generationConfig = configuration[generation];

            if (!generationConfig.ProductLines.ContainsKey(productLine)) throw new System.ArgumentException("EllemexSXS.GetFamilyLanguage: Product line not found.", "productLine");
            var productLineConfig = generationConfig.ProductLines[productLine];

            // Yields null when neither hive holds a string value under the product line's shared
            // registry path.
            ReadFromHkcuOrHklm(productLineConfig.Registry.Shared.ForAll.CurrentUser, productLineConfig.Registry.Shared.ForAll.LocalMachine, FamilyLanguageValueName, out string language);

            return language;
        }

        ///<summary>
        /// Returns true if MUI is enabled for the given configuration, using both registry and product configuration.
        ///</summary>
        public static bool IsMUIEnabled(string generation, string productLine)
        {
            if (!configuration.ContainsKey(generation)) throw new System.ArgumentException("EllemexSXS.IsMUIEnabled: Generation not found.", "generation");
            var generationConfig = configuration[generation];

            if (!generationConfig.ProductLines.ContainsKey(productLine)) throw new System.ArgumentException("EllemexSXS.IsMUIEnabled: Product line not found.", "productLine");
            var productLineConfig = generationConfig.ProductLines[productLine];

            ReadFromHkcuOrHklm(productLineConfig.Registry.Shared.ForAll.CurrentUser, productLineConfig.Registry.Shared.ForAll.LocalMachine, DisableMUIValueName, out int disableMUI);
            // A missing value, an unreadable key or a non-int value leaves disableMUI at 0, so MUI
            // counts as enabled; only a stored nonzero DWORD disables it.
            return disableMUI == 0;
        }

        ///<summary>
        ///Returns true if value from registry could be retrieved.
        ///</summary>
        private static bool ReadFromRegistry<T>(Microsoft.Win32.RegistryKey root, string path, string attr, out T value)
        {
            value = default(T);
            try
            {
                using (Microsoft.Win32.RegistryKey key = root.OpenSubKey(path))
                {
                    if (key != null)
                    {
                        object objValue = key.GetValue(attr);
                        // The type test rejects values of another registry kind, e.g. a string "1"
                        // when T is int, so the lookup falls through to the next hive instead of
                        // throwing.
                        if (objValue is T)
                        {
                            value = (T)objValue;
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                // Registry errors such as denied access are logged and treated as "not found" so
                // the caller can fall back to the other hive.
                Trace.TraceInformation(e.ToString());
                return false;
            }

            return false;
        }

        ///<summary>
        ///Tries to read value given in path to HKCU or as fallback to HKLM.
        ///Passing null as hkcu or hklm forces the function to only read from hklm or hkcu.
        ///</summary>
        private static void ReadFromHkcuOrHklm<T>(string hkcu, string hklm, string attr, out T value)
        {
            // HKCU is tried first so a per-user setting overrides the machine-wide one; HKLM is
            // read only when the HKCU read fails.
            if (hkcu != null)
                if (ReadFromRegistry(Microsoft.Win32.Registry.CurrentUser, hkcu, attr, out value))
                    return;
            if (hklm != null)
                if (ReadFromRegistry(Microsoft.Win32.Registry.LocalMachine, hklm, attr, out value))
                    return;
            // Reached when neither hive yields a value of type T, so callers get null for strings
            // and 0 for ints.
            value = default(T);
        }
        #endregion
    }
}
