/*
 * Reads settings from the Windows registry: whether usage statistics may be sent, from HKLM, and
 * the preferred UI culture, from HKCU. The language lookup tries a generation-specific path, then
 * a shared path, then the current UI culture. The statistics flag tries the WOW6432Node path
 * before the native one. Failures are traced and returned as false or null instead of being
 * thrown.
 */
using Microsoft.Win32;
using BraveRex;
using System;
using System.Diagnostics;
using System.Globalization;

namespace BraveRex.Helper
{
    public static class RegistryHelper
    {
        private const string usageStatisticsPath32 = @"Software\WOW6432Node\Ellemex\Ellemex 10\Shared";
        private const string usageStatisticsPath64 = @"Software\Ellemex\Ellemex 10\Shared";
        private const string UsageStatisticskey = "SendUsageStatistics";

        public static bool IsEnableUsageStatistics
        {
            get
            {
                int value;
                // Only a value stored as an int counts. If the 32-bit path holds one, that value
                // decides and the 64-bit path is never read; for example, 0 there gives false even
                // if the other path holds 1.
                bool result = ReadFromRegistry(Registry.LocalMachine, usageStatisticsPath32, UsageStatisticskey, out value);
                if (result)
                {
                    return value > 0;
                }
                else
                {
                    result = ReadFromRegistry(Registry.LocalMachine, usageStatisticsPath64, UsageStatisticskey, out value);
                    return result && value > 0;
                }
            }
        }

        public static CultureInfo GetDefaultEllemexLanguage()
        {            
            try
            {
                // firstly, get language according to nerohome generation id.
                const int NEROHOME_GENERATION_ID = 2027;
                // Each step returns null when the key is missing or a value is bad, which moves
                // the lookup on to the next source.
                CultureInfo ciLanguage = GetLanguageByGeneration(NEROHOME_GENERATION_ID);
                if (ciLanguage == null)
                {
                    // secondly, get language according to Ellemex 9 generation id
                    const int ELLEMEX9_GENERATION_ID = 0;
                    ciLanguage = GetLanguageByGeneration(ELLEMEX9_GENERATION_ID);

                    // if still failed, get from current ui culture.
                    if (ciLanguage == null)
                    {
                        ciLanguage = CultureInfo.CurrentUICulture;
                    }
                }

                return ciLanguage;
            }
            catch (Exception ex)
            {
                Trace.TraceInformation(ex.ToString());
            }            

            return null;
        }

        public static CultureInfo GetLanguageByGeneration(int generationID)
        {
            string path = "";
            // A positive ID builds a generation-specific path, for example 10 gives
            // "Software\Ellemex\Ellemex 10\Ellemex10Suite\Shared". Zero or a negative ID uses the
            // shared root.
            if (generationID > 0)
            {
                path = "Software\\Ellemex\\Ellemex " + generationID + "\\Ellemex" + generationID + "Suite\\Shared";
            }
            else
            {
                path = "Software\\Ellemex\\Shared";
            }

            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
                {
                    if (key != null)
                    {
                        // A missing DisableMUI or FamilyLanguage value makes ToString throw on
                        // null. The catch traces the exception and the method returns null.
                        string disableMUI = key.GetValue("DisableMUI").ToString();
                        string familyLanguage = key.GetValue("FamilyLanguage").ToString();

                        CultureInfo ciLanguage;
                        // Only the exact string "0" uses the current UI culture. Any other value,
                        // such as "1", builds the culture named by FamilyLanguage (for example
                        // "de-DE"), and an unknown name throws into the catch.
                        if (disableMUI == "0")
                        {
                            ciLanguage = CultureInfo.CurrentUICulture;
                        }
                        else
                        {
                            ciLanguage = new CultureInfo(familyLanguage);
                        }

                        return ciLanguage;
                    }
                }
            }
            catch(Exception ex)
            {
                Trace.TraceInformation(ex.ToString());
            }

            return null;
        }

        /// <summary>
        /// Opens the key read-only and succeeds only when the value exists and is exactly of type
        /// T, such as a REG_DWORD read with T set to int. A REG_SZ value "1" fails the type test
        /// and leaves value at default(T).
        /// </summary>
        private static bool ReadFromRegistry<T>(RegistryKey root, string path, string attr, out T value)
        {
            value = default(T);
            try
            {
                using (var key = root.OpenSubKey(path))
                {
                    if (key != null)
                    {
                        var tempValue = key.GetValue(attr);

                        if (tempValue is T)
                        {
                            value = (T)tempValue;
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return false;
            }
            return false;
        }
    }
}
