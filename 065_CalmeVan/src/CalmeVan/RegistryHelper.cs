/*
 * Reads and writes Windows registry settings: a machine-wide usage-statistics flag, a per-user
 * flag recording whether the AI agreement was shown, and the display language from product
 * settings. Language lookup falls back from the 2020 generation key to the shared key, and then to
 * the current UI culture. Failures are traced or swallowed and become default results instead of
 * exceptions.
 */
using CalmeVan.Generation;
using Microsoft.Win32;
using System;
using System.Globalization;
using CalmeVan.helper;
namespace CalmeVan
{
    public static class RegistryHelper
    {
        
        private const string usageStatisticsPath32 = @"Software\WOW6432Node\Ellemex\Ellemex 10\Shared";
        private const string usageStatisticsPath64 = @"Software\Ellemex\Ellemex 10\Shared";
        private const string UsageStatisticskey = @"SendUsageStatistics";

        public static bool IsEnableUsageStatistics
        {
            get
            {
                int sendUsageStatistics;
                // The WOW6432Node path is tried before the native one. The value must be stored as
                // a DWORD, because ReadFromRegistry accepts only an exact int. Any positive number
                // counts as enabled, and a value missing in both places gives false.
                if (ReadFromRegistry<int>(Registry.LocalMachine, usageStatisticsPath32, UsageStatisticskey, out sendUsageStatistics))
                {
                    return sendUsageStatistics > 0;
                }
                else if (ReadFromRegistry<int>(Registry.LocalMachine, usageStatisticsPath64, UsageStatisticskey, out sendUsageStatistics))
                {
                    return sendUsageStatistics > 0;
                }
                return false;
            }
        }

        // Don't show the AI agreement if another app on this computer has already shown it.
        public const string AIAgreementShownValue = "AIAgreementShown";
        public static bool GetIsAgreementShown()
        {
            try
            {
                var regKey = Registry.CurrentUser.OpenSubKey( GenerationManager.Instance.GenerationStrategy.AppRootKeyInRegister, false);
                if (null != regKey)
                {
                    var result = regKey.GetValue( AIAgreementShownValue );
                    if (null != result)
                        return result.ToString() == "1" ? true : false;
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
            // A stored "1" gives true and any other stored value gives false. A missing key, a
            // missing value or a read error all fall through to true, so the agreement is then
            // treated as already shown.
            return true;
        }

        public static void SetIsAgreementShown(bool showAgreement)
        {
            try
            {
                // CreateSubKey opens the key or creates it if absent, so the first call on a fresh
                // profile still stores the flag as DWORD 1 or 0.
                using (var regKey = Registry.CurrentUser.CreateSubKey(GenerationManager.Instance.GenerationStrategy.AppRootKeyInRegister))
                {
                    if (null == regKey)
                        return;
                    regKey.SetValue(AIAgreementShownValue, showAgreement ? 1 : 0, RegistryValueKind.DWord);
                }
            }
            catch (Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
            }
        }

        /// <summary>
        /// get default ellemex language display
        /// </summary>       
        /// <returns></returns>
        public static System.Globalization.CultureInfo GetDefaultEllemexLanguage()
        {
            // Set beforehand so the method still returns a culture if the catch below runs.
            System.Globalization.CultureInfo resultCI = CultureInfo.CurrentUICulture;

            try
            {
                // try generation 2020
                resultCI = GetLanguageByGeneration(2020);
                // Null here means the 2020 key is absent, or its values could not be read or
                // parsed.
                if (null == resultCI)
                {
                    // try default settings
                    resultCI = GetLanguageByGeneration(0);
                    // use default language instead.
                    if (null == resultCI)
                    {
                        resultCI = System.Globalization.CultureInfo.CurrentUICulture;
                    }

                }

            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceInformation(ex.ToString());
            }

            return resultCI;
        }

        /// <summary>
        /// get default ellemex language display
        /// </summary>        
        /// <param name="generationID"></param>
        /// <returns></returns>
        public static System.Globalization.CultureInfo GetLanguageByGeneration(int generationID)
        {
            string regItem = "";
            if (generationID > 0)
            {
                // For 2020 this gives Software\Ellemex\Ellemex 2020\Ellemex2020Suite\Shared; zero
                // or negative IDs use the shared key instead.
                regItem = @"Software\Ellemex\Ellemex" + " " + generationID.ToString() + @"\" + "Ellemex" + generationID.ToString()
                     + @"Suite\Shared";
            }
            else
            {
                regItem = @"Software\Ellemex\Shared";
            }

            try
            {
                using (var regKey = Registry.CurrentUser.OpenSubKey(regItem))
                {
                    if (null != regKey)
                    {
                        // If either value is missing, GetValue returns null and ToString throws;
                        // the catch then makes the method return null, just as for an absent key.
                        string disableMUI = regKey.GetValue(@"DisableMUI").ToString();
                        string familyLanguage = regKey.GetValue(@"FamilyLanguage").ToString();
                        var resultCI = System.Globalization.CultureInfo.CurrentUICulture;
                        // Only the exact string "0" keeps the current UI culture. Any other value
                        // switches to FamilyLanguage, and an unknown culture name throws into the
                        // catch and gives null.
                        if (disableMUI == "0")
                        {
                            // MUI enabled, keep the current UI language
                        }
                        else
                        {
                            // MUI disabled, use the installed family language
                            resultCI = new System.Globalization.CultureInfo(familyLanguage);
                        }
                        return resultCI;
                    }

                    return null;
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceInformation(ex.ToString());
            }

            return null;

        }

        private static bool ReadFromRegistry<T>(RegistryKey root, string path, string attr, out T value)
        {
            value = default(T);

            try
            {
                using (RegistryKey theKey = root.OpenSubKey(path))
                {
                    if (theKey != null)
                    {
                        object valueObj = theKey.GetValue(attr);

                        // The type test is exact after boxing: a REG_DWORD reads as int, but a
                        // REG_SZ holding "1" does not match T = int and gives false.
                        if (valueObj is T)
                        {
                            value = (T)valueObj;
                            return true;
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                MHStackTrace.Instance.Trace(ex);
                return false;
            }

            return false;
        }
    }
}
