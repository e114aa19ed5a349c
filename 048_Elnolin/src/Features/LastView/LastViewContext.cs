using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Elnolin.Properties;
using Elnolin.Sdk.Features.LastView;

namespace Elnolin.Features.LastView
{
    /// <summary>
    /// The hub's last view: the name of the ILastView export that restores it, the plug-ins it needs and its configuration
    /// (simple values: numbers, text, enums), kept as XML in the hub's settings (Settings.LastView). The views save
    /// themselves through it (MainViewModelBase.SaveAsLastView); App restores the one it holds at start.
    /// </summary>
    [Export(typeof(ILastViewContext))]
    public class LastViewContext : ILastViewContext
    {
        public LastViewContext()
        {
            Load(Settings.Default.LastView);
        }

        public bool IsValid
        {
            get { return !string.IsNullOrEmpty(Name); }
        }

        public string Name { get; private set; }

        public IDictionary<string, object> Configuration { get; private set; }

        public IEnumerable<string> NeededPlugins { get; private set; }

        /// <summary>
        /// Reads a saved last view; a text that is empty or not one that Save wrote holds none (IsValid is false).
        /// </summary>
        public void Load(string text)
        {
            Name = null;
            NeededPlugins = new string[0];
            Configuration = new Dictionary<string, object>();
            if (string.IsNullOrEmpty(text))
            {
                return;
            }

            try
            {
                var root = XElement.Parse(text);
                NeededPlugins = root.Elements("Plugin").Select(plugin => plugin.Value).ToList();
                Configuration = root.Elements("Value").ToDictionary(value => (string)value.Attribute("Key"), value => Parse((string)value.Attribute("Type"), value.Value));
                Name = (string)root.Attribute("Name");
            }
            catch (Exception exception) when (exception is XmlException || exception is TypeLoadException || exception is FormatException || exception is ArgumentException)
            {
                NeededPlugins = new string[0];
                Configuration = new Dictionary<string, object>();
            }
        }

        /// <summary>
        /// Keeps the view as the last one, in this context and in the hub's settings, and returns the saved text.
        /// </summary>
        public string Save(string name, IEnumerable<string> neededPlugins, IDictionary<string, object> configuration)
        {
            var text = new XElement(
                "LastView",
                new XAttribute("Name", name ?? string.Empty),
                (neededPlugins ?? Enumerable.Empty<string>()).Select(plugin => new XElement("Plugin", plugin)),
                (configuration ?? new Dictionary<string, object>()).Where(pair => pair.Value != null).Select(pair => new XElement(
                    "Value",
                    new XAttribute("Key", pair.Key),
                    new XAttribute("Type", pair.Value.GetType().AssemblyQualifiedName),
                    Convert.ToString(pair.Value, CultureInfo.InvariantCulture)))).ToString(SaveOptions.DisableFormatting);
            Load(text);
            Settings.Default.LastView = text;
            Settings.Default.Save();
            return text;
        }

        private static object Parse(string typeName, string text)
        {
            var type = Type.GetType(typeName, true);
            return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
