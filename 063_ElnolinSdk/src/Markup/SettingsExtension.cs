/*
 * Markup extension that returns the settings value stored under Key, read from Source or, when
 * Source is null, from the default Settings instance.
 */
using System;
using System.Configuration;
using System.Windows.Markup;
using Elnolin.Sdk.Properties;

namespace Elnolin.Sdk.Markup
{
    public class SettingsExtension : MarkupExtension
    {
        public ApplicationSettingsBase Source { get; set; }

        public string Key { get; set; }

        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            return (Source ?? Settings.Default)[Key];
        }
    }
}
