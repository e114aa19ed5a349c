/*
 * Keeps the player's volume and mute flag between runs by writing both as attributes of one named
 * XML element and reading them back from it.
 */
using System.Xml.Linq;
using Ellemex.Recode.Utilities;
using Ellemex.Recode.Utilities.ExtensionMethods;

namespace Ellemex.Recode.Helper.SubOptions
{
    /// <summary>
    /// The player's volume and mute, kept from one run to the next.
    /// </summary>
    public class RecodeOptionsPlayback
    {
        public double Volume { get; set; }
        public bool Mute { get; set; }

        public RecodeOptionsPlayback()
        {
            // Full volume is the starting value, and it is the one kept when no saved element is
            // read.
            Volume = 1.0;
        }

        public XElement XmlSerialize(string name)
        {
            return new XElement(name, new XAttribute("Volume", Volume), new XAttribute("Mute", Mute));
        }

        /// <summary>
        /// Each attribute read is given the current value as its default, so a value missing from
        /// the XML is meant to keep what the object already holds.
        /// </summary>
        public void XmlDeserialize(XElement xmlElement)
        {
            // A null element, such as when no saved section exists, leaves both values unchanged.
            if (xmlElement != null)
            {
                Volume = xmlElement.GetAttribute("Volume", Volume);
                Mute = xmlElement.GetAttribute("Mute", Mute);
            }
        }
    }
}
