/*
 * Holds the product names used in UI text and looks up string resources from the running
 * application, replacing bracketed placeholders with those names. LoadString returns the key
 * itself when there is no application or the resource is not a string.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;

namespace CalmeVan.Resources
{
    public static class StringLoader
    {
        public static string CalmeVanName { get; set; }

        public static string Ellemex { get; set; }

        public static string EllemexMediaHomeName { get; set; }

        public static string EllemexStart { get; set;}

        /// <summary>
        /// Default names; the setters are public, so any change applies to later LoadString calls.
        /// </summary>
        static StringLoader()
        {
            CalmeVanName = "Ellemex PhotoSnap";
            Ellemex = "Ellemex";
            EllemexMediaHomeName = "Ellemex MediaHome";
            EllemexStart = "Ellemex Start";
        }

        public static string LoadString(string key)
        {
            Application application = Application.Current;
            if (application == null)
            {
                return key;
            }

            string text = application.TryFindResource(key) as string;

            if (text != null)
            {
                // Each placeholder is replaced only when its name is non-empty, so clearing a name
                // leaves that placeholder in the text.
                if (!String.IsNullOrEmpty(CalmeVanName))
                {
                    text = text.Replace("[APPLICATION_NAME]", CalmeVanName);
                }
                // support customizable name
                if (!String.IsNullOrEmpty(Ellemex))
                {
                    text = text.Replace("[ELLEMEX]", Ellemex);
                }
                if (!String.IsNullOrEmpty(EllemexMediaHomeName))
                {
                    text = text.Replace("[MEDIAHOME_NAME]", EllemexMediaHomeName);
                }
                if (!String.IsNullOrEmpty(EllemexStart))
                {
                    text = text.Replace("[ELLEMEX_START]", EllemexStart);
                }
                return text;
            }
            else
            {
                IsInDesignMode(Application.Current);
            }

            return key;
        }

        public static Boolean IsInDesignMode(this Application self)
        {
            if (self == null)
            {
                return false;
            }

            // Returns true when this assembly's directory does not start with the application
            // assembly's directory. Example: an application in X with this assembly in X\lib gives
            // false, and a host located elsewhere gives true.
            var applicationDir = Path.GetDirectoryName(self.GetType().Assembly.Location);

            var assemblyDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            return !assemblyDir.StartsWith(applicationDir, StringComparison.OrdinalIgnoreCase);
        }

    }
}
