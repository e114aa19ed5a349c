/*
 * Reports the installed .NET Framework 4.5-or-later version as text. It reads the Release value
 * from the 32-bit registry view and maps it through falling thresholds.
 */
using Microsoft.Win32;

namespace NorveBex.Util
{
    class RuntimeHelper
    {

        public static string GetRuntimeInformation()
        {
            const string subkey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\";

            using (var ndpKey = RegistryKey
                .OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                .OpenSubKey(subkey))
            {
                // A missing key or Release value yields an empty string instead of a label.
                if(ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    // Release is a DWORD, so GetValue returns a boxed int and the cast holds.
                    return CheckFor45PlusVersion((int)ndpKey.GetValue("Release"));
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        // Checking the version using >= enables forward compatibility.
        static string CheckFor45PlusVersion(int releaseKey)
        {
            // The first threshold at or below the key wins, e.g. 394802 through 460797 gives
            // "4.6.2".
            if (releaseKey >= 461808)
                return "4.7.2 or later";
            if (releaseKey >= 461308)
                return "4.7.1";
            if (releaseKey >= 460798)
                return "4.7";
            if (releaseKey >= 394802)
                return "4.6.2";
            if (releaseKey >= 394254)
                return "4.6.1";
            if (releaseKey >= 393295)
                return "4.6";
            if (releaseKey >= 379893)
                return "4.5.2";
            if (releaseKey >= 378675)
                return "4.5.1";
            if (releaseKey >= 378389)
                return "4.5";
            // This code should never execute. A non-null release key should mean
            // that 4.5 or later is installed.
            return "No 4.5 or later version detected";
        }
    }
}
