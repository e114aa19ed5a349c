/*
 * Reads per-product-line settings from the Windows registry. It finds a generation in the static
 * configuration, then a product line within it, and uses that product line's shared "ForAll"
 * registry paths. Each public lookup throws ArgumentException when either name is unknown. It then
 * reads a named value under HKEY_CURRENT_USER and falls back to HKEY_LOCAL_MACHINE. Missing keys,
 * values of the wrong type and registry exceptions all yield the type's default value rather than
 * an error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Win32;

namespace Ellemex.Framework.Toolkit
{
    #region SXS structure representation

    static partial class EllemexSXS
    {
        private const string FamilyLanguageValueName = "FamilyLanguage";
        private const string DisableMUIValueName = "DisableMUI";

        /// <summary>
        /// Maps generation names to Generation objects, whose ProductLines dictionary gives the
        /// registry paths for each product line.
        /// </summary>
        private static readonly IDictionary<string, Generation> configuration;

        /// <summary>
        /// Retrieves family language for given product line.
        /// </summary>
        public static string GetFamilyLanguage(string generation, string productLine)
        {
            const string valueName = FamilyLanguageValueName;

            if (!configuration.ContainsKey(generation))
                throw new ArgumentException("EllemexSXS.GetFamilyLanguage: Generation not found.", "generation");

            Generation generationObject = configuration[generation];
            if (!generationObject.ProductLines.ContainsKey(productLine))
                throw new ArgumentException("EllemexSXS.GetFamilyLanguage: Product line not found.", "productLine");

            ProductLine productLineObject = generationObject.ProductLines[productLine];
            string value;
            ReadFromHkcuOrHklm(
                productLineObject.Registry.Shared.ForAll.CurrentUser,
                productLineObject.Registry.Shared.ForAll.LocalMachine,
                valueName,
                out value);

            // Null when neither hive holds a string value under FamilyLanguage.
            return value;
        }

        /// <summary>
        /// Retrieves MUI availability for given product line.
        /// </summary>
        public static bool IsMUIEnabled(string generation, string productLine)
        {
            const string valueName = DisableMUIValueName;

            if (!configuration.ContainsKey(generation))
                throw new ArgumentException("EllemexSXS.IsMUIEnabled: Generation not found.", "generation");

            Generation generationObject = configuration[generation];
            if (!generationObject.ProductLines.ContainsKey(productLine))
                throw new ArgumentException("EllemexSXS.IsMUIEnabled: Product line not found.", "productLine");

            ProductLine productLineObject = generationObject.ProductLines[productLine];
            int value;
            ReadFromHkcuOrHklm(
                productLineObject.Registry.Shared.ForAll.CurrentUser,
                productLineObject.Registry.Shared.ForAll.LocalMachine,
                valueName,
                out value);

            // A missing or non-DWORD DisableMUI reads as 0, so MUI counts as enabled. For example,
            // DisableMUI=1 gives false and no value at all gives true.
            return value == 0;
        }

        private static bool ReadFromRegistry<T>(RegistryKey root, string path, string attr, out T value)
        {
            value = default(T);

            try
            {
                // The body always leaves on its first pass, so break works as an early exit to the
                // final return false.
                while (true)
                {
                    RegistryKey key;
                    using (key = root.OpenSubKey(path))
                    {
                        if (key == null) break;

                        var attrValue = key.GetValue(attr);
                        // A null (missing value) or a value of another registry type fails this
                        // test. For example, a string stored where an int is expected is treated
                        // as not found.
                        if (!(attrValue is T)) break;

                        value = (T)attrValue;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions such as denied access are only traced and reported as not found, so
                // the caller can still try the other hive.
                Trace.TraceInformation(ex.ToString());
                return false;
            }

            return false;
        }

        private static void ReadFromHkcuOrHklm<T>(string hkcu, string hklm, string attr, out T value)
        {
            // A null path skips that hive, and a failed HKCU read falls through to HKLM.
            if (hkcu != null && ReadFromRegistry(Registry.CurrentUser, hkcu, attr, out value)) return;
            if (hklm != null && ReadFromRegistry(Registry.LocalMachine, hklm, attr, out value)) return;

            // Reached only when neither hive produced a value of type T.
            value = default(T);
        }
    }

    #endregion
}
