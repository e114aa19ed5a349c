/*
 * Supplies LanguageReader's override from registry settings. The per-user key is read first, the
 * machine-wide key only when the per-user key is absent, and the OS default UI language when
 * neither exists. In either key, DisableMUI equal to "0" selects the OS language; any other value
 * uses FamilyLanguage as a culture name.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using static System.Environment;

namespace NorveBex.Util
{
    internal class RegLanguageReader : LanguageReader
    {
        private const string regCurrentUserPath = @"Software\Ellemex\Shared";
        private const string regLocalMachinePath = @"Software\Ellemex\Ellemex 2027\Ellemex2027Suite\Shared";

        protected override CultureInfo ReadLanguageNameOverride()
        {
            try
            {
                using (var reg = Registry.CurrentUser.OpenSubKey(regCurrentUserPath))
                {
                    if (reg != null)
                    {
                        // A missing value makes ToString throw, which the catch turns into the OS
                        // language; DisableMUI is compared as text, so only exactly "0" counts.
                        var disableMUI = reg.GetValue("DisableMUI").ToString();
                        var familyLanguage = reg.GetValue("FamilyLanguage").ToString();
                        CultureInfo cultureInfo;

                        if (disableMUI == "0")
                        {
                            cultureInfo = new CultureInfo(Kernel32API.GetUserDefaultUILanguage());
                        }
                        else
                        {
                            // FamilyLanguage is taken as a culture name such as "de-DE"; an
                            // invalid name also ends in the catch.
                            cultureInfo = new CultureInfo(familyLanguage);
                        }
                        return cultureInfo;
                    }
                    else
                    {
                        // Machine-wide fallback, with the same rules as the per-user branch.
                        using (var regdef = Registry.LocalMachine.OpenSubKey(regLocalMachinePath))
                        {
                            if (regdef != null)
                            {
                                var disableMUI = regdef.GetValue("DisableMUI").ToString();
                                var familyLanguage = regdef.GetValue("FamilyLanguage").ToString();
                                CultureInfo cultureInfo;

                                if (disableMUI == "0")
                                {
                                    cultureInfo = new CultureInfo(Kernel32API.GetUserDefaultUILanguage());
                                }
                                else
                                {
                                    cultureInfo = new CultureInfo(familyLanguage);
                                }
                                return cultureInfo;
                            }
                            else
                            {
                                return new CultureInfo(Kernel32API.GetUserDefaultUILanguage());
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any failure in either branch falls back to the OS language, so a normal return
                // is never null.
                return new CultureInfo(Kernel32API.GetUserDefaultUILanguage());
            }
        }

        /// <summary>
        /// P/Invoke to the Win32 call that returns the user's default UI language ID, which
        /// CultureInfo accepts as a culture identifier.
        /// </summary>
        public static class Kernel32API
        {
            [DllImport("Kernel32.dll")]
            public static extern int GetUserDefaultUILanguage();
        }

    }
}
