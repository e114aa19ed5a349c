/*
 * Picks the UI language, sets it as the current thread's UI culture, and merges the matching
 * embedded XAML dictionary into the application resources, which MUIUtil reads.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using static System.Diagnostics.Trace;

namespace NorveBex.Util
{
    public class LanguageLoader
    {
        private const string Skeleton = "NorveBex.Resources.Globalization.{0}.USBxCOPY.xaml";

        /// <summary>Load the nearest resource that can be satisfied in registry.</summary>
        public static void LoadLanguage()
        {
            var reader = new RegLanguageReader();
            var languageName = reader.GetSantializedLanugageName();

            if (!string.IsNullOrEmpty(languageName))
            {
                try
                {
                    // The reader returns an underscore form such as "ja_JP", which CultureInfo
                    // needs as "ja-JP"; an unknown culture leaves the UI culture unchanged.
                    var newCulture = languageName.Replace("_", "-");
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(newCulture);
                }
                catch (Exception)
                {
                }
            }

            // Exactly one embedded resource must equal the skeleton filled with the underscore
            // name, or Single throws.
            var resourceName = Assembly
                .GetExecutingAssembly()
                .GetManifestResourceNames()
                .Single(i => i == string.Format(Skeleton, languageName));
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName))
            {
                try
                {
                    // A bad resource is only traced, so the application keeps running without
                    // those strings.
                    var markup = XamlReader.Load(stream);
                    Application.Current.Resources.MergedDictionaries.Add((ResourceDictionary)markup);
                }
                catch (Exception e)
                {
                    TraceInformation(e.ToString());
                }
            }
        }
    }
}
