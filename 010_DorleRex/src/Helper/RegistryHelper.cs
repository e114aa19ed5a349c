/*
 * Reads two settings from the registry: whether usage statistics are enabled, from machine-wide
 * keys, and the preferred user-interface language, from per-user keys. Lookups that fail or throw
 * are traced and reported as false or null instead of propagating.
 */
namespace DorleRex.Helper
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using Microsoft.Win32;



    public static class RegistryHelper
    {

        /// <summary>
        /// Both machine-wide locations are tried, the WOW6432Node one first.
        /// </summary>
        private const string usageStatisticsPath32 = @"Software\WOW6432Node\Ellemex\Ellemex 10\Shared";
        private const string usageStatisticsPath64 = @"Software\Ellemex\Ellemex 10\Shared";
        private const string UsageStatisticsKey = "SendUsageStatistics";

        public static bool IsEnableUsageStatistics
        {
            get
            {
                int result;
                // Enabled only for an integer value above zero. When the first key holds an
                // integer, the second is never consulted, even if that value is 0.
                if(ReadFromRegistry(Registry.LocalMachine, usageStatisticsPath32, UsageStatisticsKey, out result))
                {
                    return result > 0;
                }

                return ReadFromRegistry(Registry.LocalMachine, usageStatisticsPath64, UsageStatisticsKey, out result) && result > 0;
            }
        }

        public static CultureInfo GetDefaultEllemexLanguage()
        {
            try
            {
                // The lookup first tries the generation 2020 key, then the key without a
                // generation, then the current UI culture. Null comes back only if something in
                // this block throws.
                CultureInfo cultureTmp = GetLanguageByGeneration(2020);
                if (null == cultureTmp)
                {
                    cultureTmp = GetLanguageByGeneration(0);
                    if (null == cultureTmp)
                        cultureTmp = CultureInfo.CurrentUICulture;
                }

                return cultureTmp;
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Get Ellemex specific generation language.(Suite settings > language preference )
        /// </summary>
        /// <param name="generationID">Generation id </param>
        /// <returns>language id value </returns>
        public static CultureInfo GetLanguageByGeneration(int generationID)
        {
            string softwarePath = "";
            // A positive generation is inserted twice into the per-user path; zero or a negative
            // value selects the shared key without a generation.
            if (generationID > 0)
            {
                softwarePath = "Software\\Ellemex\\Ellemex " + generationID + "\\Ellemex" + generationID + "Suite\\Shared";
            }
            else
                softwarePath = "Software\\Ellemex\\Shared";

            try
            {
                using (RegistryKey nsrRegKey = Registry.CurrentUser.OpenSubKey(softwarePath))
                {
                    if (null != nsrRegKey)
                    {
                        // GetValue returns null for a missing value, so a key lacking either entry
                        // throws on ToString. The catch below turns that into null, and the caller
                        // moves to its next fallback.
                        string program = nsrRegKey.GetValue("DisableMUI").ToString();
                        string family = nsrRegKey.GetValue("FamilyLanguage").ToString();
                        CultureInfo retCulture;
                        // DisableMUI equal to "0" keeps the current UI culture. Any other text
                        // uses FamilyLanguage as a culture name, and an unknown name throws and
                        // likewise yields null.
                        if (String.Equals(program, "0"))
                        {
                            retCulture = CultureInfo.CurrentUICulture;
                        }
                        else
                        {
                            retCulture = new CultureInfo(family);
                        }

                        return retCulture;
                    }

                    return null;
                }
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Succeeds only when the key exists and its value is already of type T. A DWORD read as
        /// int qualifies, but a number stored as a string does not and leaves value at default(T).
        /// </summary>
        private static bool ReadFromRegistry<T>(RegistryKey root, string path, string attr, out T value)
        {
            value = default(T);
            try
            {
                using (RegistryKey key = root.OpenSubKey(path))
                {
                    if (key != null)
                    {
                        object temp = key.GetValue(attr);
                        if (temp is T)
                        {
                            value = (T)temp;
                            return true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                MHStackTrace.Instance.Trace(exception);
                return false;
            }
            return false;
        }

    }
}
