/*
 * Supplies localized strings to XAML. StringExtension takes a resource key and, when it is a
 * string, StringLoader looks it up in the application's resources. Found strings get two bracketed
 * placeholders replaced with fixed names. With no application or no string resource the key itself
 * comes back, and a non-string key gives an empty string.
 */
using System.Windows;
using System.Windows.Markup;
using System.Text.RegularExpressions;

namespace UpgradeInfo.Resources
{
    static class StringLoader
    {
        public static string LoadString(string key)
        {
            Application app = Application.Current;
            if (app != null)
            {
                // TryFindResource returns null for a missing key instead of throwing, and the as
                // cast also turns a non-string resource into null.
                var result = app.TryFindResource(key) as string;
                if (result != null)
                {
                    // The brackets are escaped so the pattern matches the literal placeholder, and
                    // every occurrence is replaced.
                    result = Regex.Replace(result, "\\[APPLICATION_NAME\\]", "Ellemex MediaHome");
                    result = Regex.Replace(result, "\\[MEDIABROWSER\\]", "Ellemex MediaBrowser");
                    return result;
                }
                else if(!Application.Current.IsInDesignMode())
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(()=>
                    {
                    }));
                }
            }
            // Returning the key makes a missing entry show up visibly in the UI instead of
            // appearing blank.
            return key;
        }
    }

    /// <summary>
    /// StringExtension for string table
    /// </summary>
    public class StringExtension : MarkupExtension
    {
        public StringExtension(object resourceKey)
        {
            ResourceKey = resourceKey;
        }

        /// <summary>
        /// Typed as object so XAML can pass any value, but ProvideValue only resolves strings.
        /// </summary>
        [ConstructorArgument("resourceKey")]
        private object ResourceKey
        {
            get; set;
        }

        public override object ProvideValue(System.IServiceProvider serviceProvider)
        {
            var key = ResourceKey as string;
            if (key != null)
            {
                return StringLoader.LoadString(key);
            }

            return string.Empty; // not known type
        }
    }
}
