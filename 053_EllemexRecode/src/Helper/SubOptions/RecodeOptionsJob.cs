/*
 * Holds the last chosen device name and profile id, plus the default device id, for the jobs of
 * one kind. It writes them to and reads them from the string attributes of one XML element.
 */
using System.Xml.Linq;
using Ellemex.Recode.Utilities;
using Ellemex.Recode.Utilities.ExtensionMethods;

namespace Ellemex.Recode.Helper.SubOptions
{
    /// <summary>
    /// What the jobs of one media type chose last: device and profile, and the device they start with.
    /// </summary>
    public class RecodeOptionsJob : IStorableJobOptions
    {
        public string LastSelectedDeviceName { get; set; }
        public string LastSelectedProfileGUID { get; set; }
        /// <summary>
        /// All three settings stay null until they are set or loaded.
        /// </summary>
        public string DefaultDeviceGUID { get; set; }

        public XElement XmlSerialize(string name)
        {
            return new XElement(name,
                                XmlDoc.CreateStringAttribute("LastSelectedDeviceName", LastSelectedDeviceName),
                                XmlDoc.CreateStringAttribute("LastSelectedProfileGUID", LastSelectedProfileGUID),
                                XmlDoc.CreateStringAttribute("DefaultDeviceGUID", DefaultDeviceGUID));
        }

        public void XmlDeserialize(XElement xmlElement)
        {
            if (xmlElement != null)
            {
                // Each setting passes its current value as the fallback, so loading from a null
                // element changes nothing.
                LastSelectedDeviceName = xmlElement.GetAttribute("LastSelectedDeviceName", LastSelectedDeviceName);
                LastSelectedProfileGUID = xmlElement.GetAttribute("LastSelectedProfileGUID", LastSelectedProfileGUID);
                DefaultDeviceGUID = xmlElement.GetAttribute("DefaultDeviceGUID", DefaultDeviceGUID);
            }
        }
    }
}
