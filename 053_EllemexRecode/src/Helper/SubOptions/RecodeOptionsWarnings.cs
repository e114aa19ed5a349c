/*
 * Stores the user's "don't show again" choices for several questions and warnings as four flags.
 * They are written as attributes of one named XML element and read back from it. All four start as
 * false, so every prompt is shown until the user turns it off.
 */
using System.Xml.Linq;
using Ellemex.Recode.Utilities;
using Ellemex.Recode.Utilities.ExtensionMethods;

namespace Ellemex.Recode.Helper.SubOptions
{
    /// <summary>
    /// The questions and warnings the user chose not to see again.
    /// </summary>
    public class RecodeOptionsWarnings
    {
        public bool DoNotOptimizeAgain;
        public bool QuietDiscardJob;
        public bool QuietIncompatibleSettings;
        public bool QuietRemoveExtraStreams;

        /// <summary>
        /// The attribute names must match the ones XmlDeserialize reads, or a saved choice comes
        /// back as its current value.
        /// </summary>
        public XElement XmlSerialize(string name)
        {
            return new XElement(name,
                                new XAttribute("DoNotOptimizeAgain", DoNotOptimizeAgain),
                                new XAttribute("QuietDiscardJob", QuietDiscardJob),
                                new XAttribute("QuietIncompatibleSettings", QuietIncompatibleSettings),
                                new XAttribute("QuietRemoveExtraStreams", QuietRemoveExtraStreams));
        }

        public void XmlDeserialize(XElement xmlElement)
        {
            // A null element leaves every flag unchanged, which keeps defaults when the saved
            // section is missing.
            if (xmlElement != null)
            {
                // Each flag is given its current value as the default for its attribute, so one
                // missing attribute does not reset the others.
                DoNotOptimizeAgain = xmlElement.GetAttribute("DoNotOptimizeAgain", DoNotOptimizeAgain);
                QuietDiscardJob = xmlElement.GetAttribute("QuietDiscardJob", QuietDiscardJob);
                QuietIncompatibleSettings = xmlElement.GetAttribute("QuietIncompatibleSettings", QuietIncompatibleSettings);
                QuietRemoveExtraStreams = xmlElement.GetAttribute("QuietRemoveExtraStreams", QuietRemoveExtraStreams);
            }
        }
    }
}
