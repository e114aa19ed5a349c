/*
 * Remembers the recorder, burn speed and target type picked for the last disc ripping job, and
 * stores them as attributes of one XML element in the options file.
 */
using System.Xml.Linq;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Utilities;
using Ellemex.Recode.Utilities.ExtensionMethods;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Helper.SubOptions
{
    /// <summary>
    /// What the last disc ripping job chose: recorder, burn speed and target type; a new rip job
    /// starts with them.
    /// </summary>
    public class RecodeOptionsDiscRipping
    {
        public string LastSelectedRecorder { get; set; }
        public BurnSpeed LastSelectedBurnSpeed { get; set; }
        public TargetType LastSelectedTargetType { get; set; }

        public RecodeOptionsDiscRipping()
        {
            // The two enum settings start at their types' default values.
            LastSelectedRecorder = "";
        }

        public XElement XmlSerialize(string name)
        {
            return new XElement(name,
                                XmlDoc.CreateStringAttribute("LastSelectedRecorder", LastSelectedRecorder),
                                new XAttribute("LastSelectedBurnSpeed", LastSelectedBurnSpeed),
                                new XAttribute("LastSelectedTargetType", LastSelectedTargetType));
        }

        public void XmlDeserialize(XElement xmlElement)
        {
            if (xmlElement != null)
            {
                LastSelectedRecorder = xmlElement.GetAttribute("LastSelectedRecorder", LastSelectedRecorder);
                // Each read passes the current value as the fallback, and a null element changes
                // nothing at all.
                LastSelectedBurnSpeed = xmlElement.GetAttribute("LastSelectedBurnSpeed", LastSelectedBurnSpeed);
                LastSelectedTargetType = xmlElement.GetAttribute("LastSelectedTargetType", LastSelectedTargetType);
            }
        }
    }
}
