/*
 * Reads two per-product settings from the Windows registry: a family language string and an MUI
 * disable flag. Both public methods validate the generation and product line against the
 * configuration dictionary. They then pass that product line's shared current-user and
 * local-machine key paths to ReadFromHkcuOrHklm, which checks the current-user hive before the
 * local-machine hive. Defining TRACE keeps the Trace.TraceInformation call in ReadFromRegistry
 * compiled in.
 */
#define TRACE

namespace BraveRex
{
    using System;
    using Microsoft.Win32;
    using System.Collections.Generic;
    using System.Diagnostics;

    internal static partial class EllemexSXS
    {
        private const string FamilyLanguageValueName = "FamilyLanguage";

        private const string DisableMUIValueName = "DisableMUI";

        /// <summary>
        /// Keyed by generation name; each entry maps product-line names to their registry key
        /// paths.
        /// </summary>
        private static readonly IDictionary<string, Generation> configuration;

        public static string GetFamilyLanguage(string generation, string productLine)
        {
            if (!configuration.ContainsKey(generation))
            {
                throw new System.ArgumentException("EllemexSXS.GetFamilyLanguage: Generation not found.", "generation");
            }

            var generationInfo = configuration[generation];
            if (!generationInfo.ProductLines.ContainsKey(productLine))
            {
                throw new System.ArgumentException("EllemexSXS.GetFamilyLanguage: Product line not found.", "productLine");
            }

            var productLineInfo = generationInfo.ProductLines[productLine];

            string language;
            ReadFromHkcuOrHklm(
                    productLineInfo.Registry.Shared.ForAll.CurrentUser,
                    productLineInfo.Registry.Shared.ForAll.LocalMachine,
                    FamilyLanguageValueName,
                    out language);
            // Null when neither hive yields a string value under FamilyLanguage.
            return language;
        }

        public static bool IsMUIEnabled(string generation, string productLine)
        {
            if (!configuration.ContainsKey(generation))
            {
                throw new System.ArgumentException("EllemexSXS.IsMUIEnabled: Generation not found.", "generation");
            }

            var generationInfo = configuration[generation];
            if (!generationInfo.ProductLines.ContainsKey(productLine))
            {
                throw new System.ArgumentException("EllemexSXS.IsMUIEnabled: Product line not found.", "productLine");
            }

            var productLineInfo = generationInfo.ProductLines[productLine];

            int disable;
            ReadFromHkcuOrHklm(
                    productLineInfo.Registry.Shared.ForAll.CurrentUser,
                    productLineInfo.Registry.Shared.ForAll.LocalMachine,
                    DisableMUIValueName,
                    out disable);
            // A missing DisableMUI value, or one that is not a 32-bit integer, leaves disable at
            // 0, so MUI counts as enabled; only a nonzero int disables it.
            return disable == 0;
        }

        private static bool ReadFromRegistry<T>(RegistryKey root, string path, string attr, out T value)
        {
            value = default(T);
            try
            {
                using (RegistryKey subkey = root.OpenSubKey(path))
                {
                    if (subkey != null)
                    {
                        object o = subkey.GetValue(attr);
                        // The type test rejects a value of the wrong registry type, such as a
                        // string where an int is expected, so the method returns false with value
                        // left at its default.
                        if (o is T)
                        {
                            value = (T)o;
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors such as denied access are logged and treated like a missing value.
                Trace.TraceInformation(e.ToString());
                return false;
            }

            return false;
        }

        /// <summary>
        /// A null path skips that hive, and the local-machine hive is read only when the
        /// current-user read fails.
        /// </summary>
        private static void ReadFromHkcuOrHklm<T>(string hkcu, string hklm, string attr, out T value)
        {
            if (hkcu != null)
            {
                if (ReadFromRegistry(Microsoft.Win32.Registry.CurrentUser, hkcu, attr, out value))
                {
                    return;
                }
            }

            if (hklm != null)
            {
                if (ReadFromRegistry(Microsoft.Win32.Registry.LocalMachine, hklm, attr, out value))
                {
                    return;
                }
            }

            // Guarantees the out parameter is assigned when both paths are null and neither read
            // ran.
            value = default(T);
        }
    }
}
