using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security;
using Microsoft.Win32;
using System.Diagnostics.CodeAnalysis;

namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// This class contains static methods that provide information for products in
    /// SxS installation mode. This functionality is intended for internal use only!
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="SXS")]
    public static partial class EllemexSXS
    {
        private const string FamilyLanguageValueName = "FamilyLanguage";
        private const string DisableMUIValueName = "DisableMUI";

        /// <summary>
        /// Maps a generation string to its product lines and their registry paths. Both public
        /// methods require the given generation to be a key here.
        /// </summary>
        private static readonly IDictionary<string, Generation> configuration;

        /// <summary>
        /// Gets the family language if the given generation/product line exists.
        /// </summary>
        /// <param name="generation">string generation version</param>
        /// <param name="productLine">string product line</param>
        /// <returns>string family language code</returns>
        public static String GetFamilyLanguage(string generation, string productLine)
        {
            // Unknown keys are reported as ArgumentException rather than KeyNotFoundException,
            // naming the offending parameter.
            if (!configuration.ContainsKey(generation))
            {
                throw new ArgumentException("EllemexSXS.GetFamilyLanguage: Generation not found.", "generation");
            }
            Generation gen = configuration[generation];

            if (!gen.ProductLines.ContainsKey(productLine))
            {
                throw new ArgumentException("EllemexSXS.GetFamilyLanguage: Product line not found.", "productLine");
            }
            ProductLine pl = gen.ProductLines[productLine];

            String langCode;
            // The language code is null when neither hive holds a string value.
            ReadFromHkcuOrHklm(pl.Registry.Shared.ForAll.CurrentUser,
                               pl.Registry.Shared.ForAll.LocalMachine,
                               FamilyLanguageValueName, out langCode);
            return langCode;
        }

        /// <summary>
        /// Returns true if the multi-language UI is enabled for the given generation/product line.
        /// </summary>
        /// <remarks>
        /// The MUI is initially enabled. When setup installs the product, the information
        /// should only be there, if the MUI is disabled.
        /// </remarks>
        /// <param name="generation">generation version</param>
        /// <param name="productLine">product line</param>
        [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="MUI")]
        public static Boolean IsMUIEnabled(string generation, string productLine)
        {
            if (!configuration.ContainsKey(generation))
            {
                throw new ArgumentException("EllemexSXS.IsMUIEnabled: Generation not found.", "generation");
            }
            Generation gen = configuration[generation];

            if (!gen.ProductLines.ContainsKey(productLine))
            {
                throw new ArgumentException("EllemexSXS.IsMUIEnabled: Product line not found.", "productLine");
            }
            ProductLine pl = gen.ProductLines[productLine];

            int disableMui;
            ReadFromHkcuOrHklm(pl.Registry.Shared.ForAll.CurrentUser,
                               pl.Registry.Shared.ForAll.LocalMachine,
                               DisableMUIValueName, out disableMui);
            // A missing or non-integer DisableMUI value leaves disableMui at 0, so MUI counts as
            // enabled unless the value is present and nonzero.
            return (disableMui == 0);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool ReadFromRegistry<T>(RegistryKey root, String path, String attr, out T value)
        {
            value = default(T);
            try
            {
                using (RegistryKey regKey = root.OpenSubKey(path))
                {
                    if (regKey != null)
                    {
                        object result = regKey.GetValue(attr);
                        // The type test rejects values stored with another registry kind. For
                        // example, a DisableMUI written as a string is treated as absent rather
                        // than converted.
                        if (result is T)
                        {
                            value = (T)result;
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.TraceInformation(e.ToString());
                return false;
            }
            return false;
        }

        private static void ReadFromHkcuOrHklm<T>(String hkcu, String hklm, String attr, out T value)
        {
            // The current user's key wins. The machine-wide key is consulted only when the user
            // path is null, absent, or holds no value of type T.
            if (hkcu != null && ReadFromRegistry(Microsoft.Win32.Registry.CurrentUser, hkcu, attr, out value))
            {
                return;
            }

            if (hklm != null && ReadFromRegistry(Microsoft.Win32.Registry.LocalMachine, hklm, attr, out value))
            {
                return;
            }

            // Both reads failed. The out parameter is reset so that callers get default(T): null
            // for a language code, 0 for the MUI flag.
            value = default(T);
        }
    }
}
