/*
 * A XAML markup extension that turns a string resource key into its text through
 * StringLoader.LoadString.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Elnolin.Sdk.Resources
{
    public class StringExtension : System.Windows.Markup.MarkupExtension
    {
        public StringExtension() { }

        public StringExtension(object resourceKey) { ResourceKey = resourceKey; }

        /// <summary>
        /// Lets XAML pass the key positionally, which maps it to the one-argument constructor.
        /// </summary>
        [System.Windows.Markup.ConstructorArgument("resourceKey")]
        public object ResourceKey { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // A key that is not a string, null included, yields an empty string.
            var strKey = ResourceKey as string;
            if (strKey != null)
            {
                return StringLoader.LoadString(strKey);
            }
            return string.Empty;
        }
    }

}
