/*
 * Resolves display strings from the current WPF application's resources by key and replaces
 * placeholder tokens with the values held in the static name properties. When no string resource
 * is found, it falls back to the key itself. It also adds an Application extension that reports
 * design mode by comparing the folder of this assembly with the folder of the application type's
 * assembly.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace DorleRex.Resources
{
    public static class StringLoader
    {
        public static string DorleRexName { get; set; } = "DorleRex";     
        public static string Ellemex { get; set; } = "Ellemex";

        public static string EllemexStart { get; set; } = "Ellemex Start";

        public static string EllemexAG { get; set; } = "Ellemex AG";

        public static string Ellemex1001TVS { get; set; } = "1001 TVs";
        /// <summary>
        /// Replacements run in a fixed order, so a substituted value that itself contains a later
        /// token is replaced again; with the default names, "Welcome to [APPLICATION_NAME]" becomes
        /// "Welcome to DorleRex".
        /// </summary>
        public static string LoadString(string key)
        {
            var pApp = Application.Current;
            if (pApp != null)
            {
                var v = pApp.TryFindResource(key) as string;
                if (v != null)
                {
                    // A null or empty name leaves its token in the text as written, because each
                    // replacement is skipped on its own.
                    if (!string.IsNullOrEmpty(StringLoader.DorleRexName))
                    {
                        v = v.Replace("[APPLICATION_NAME]", StringLoader.DorleRexName);
                    }
                    if (!string.IsNullOrEmpty(StringLoader.Ellemex))
                    {
                        v = v.Replace("[ELLEMEX]", StringLoader.Ellemex);
                    }
                    if (!string.IsNullOrEmpty(StringLoader.EllemexStart))
                    {
                        v = v.Replace("[ELLEMEX_START]", StringLoader.EllemexStart);
                    }
                    if (!string.IsNullOrEmpty(StringLoader.EllemexAG))
                    {
                        v = v.Replace("[ELLEMEX_AG]", StringLoader.EllemexAG);
                    }
                    if (!string.IsNullOrEmpty(StringLoader.Ellemex1001TVS))
                    {
                        v = v.Replace("[1001_TVS]", StringLoader.Ellemex1001TVS);
                    }
                    return v;   
                }
            }
            // Reached when no Application is running or the resource is missing or not a string,
            // so callers get the key back.
            return key;
        }

        public static bool IsInDesignMode(this Application self)
        {
            if (self == null)
                return false;

            var mainAssembly = self.GetType().Assembly;
            var applicationPath = Path.GetDirectoryName(mainAssembly.Location);

            var entryAssembly = Assembly.GetExecutingAssembly();
            var entryPath = Path.GetDirectoryName(entryAssembly.Location);
            // True only when this assembly's folder does not start with the application's folder,
            // so an assembly in a subfolder of the application folder yields false.
            return !entryPath.StartsWith(applicationPath, StringComparison.OrdinalIgnoreCase);
        }

    }
}
