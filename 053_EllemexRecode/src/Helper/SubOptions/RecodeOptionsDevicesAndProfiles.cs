/*
 * Stores, for each device name, the profile names it used most recently, newest first and capped
 * at MaxRecentProfiles. It also wraps them in the devices-and-profiles option group that
 * RecodeOptions stores. AddRecent keeps the order, GetProfiles hands out copies, and the XML
 * methods round-trip the enable flag, the cap and every device's list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ellemex.Recode.Utilities;
using Ellemex.Recode.Utilities.ExtensionMethods;

namespace Ellemex.Recode.Helper.SubOptions
{
    /// <summary>
    /// The profiles each device used last, newest first, at most MaxRecentProfiles a device.
    /// </summary>
    public class RecentProfiles
    {
        /// <summary>
        /// Keys are device names, with a null name stored under the empty string; each list runs
        /// newest first.
        /// </summary>
        private readonly Dictionary<string, List<string>> _profiles = new Dictionary<string, List<string>>();

        public RecentProfiles()
        {
            IsRecentProfilesEnabled = true;
            MaxRecentProfiles = 3;
        }

        public bool IsRecentProfilesEnabled { get; set; }

        public int MaxRecentProfiles { get; set; }

        public IEnumerable<string> GetProfiles(string deviceName)
        {
            List<string> profiles;
            // A copy is returned so callers cannot change the stored list, and an unknown device
            // gets an empty list.
            return _profiles.TryGetValue(deviceName ?? "", out profiles) ? profiles.ToList() : new List<string>();
        }

        public void AddRecent(string deviceName, string profileName)
        {
            List<string> profiles;
            if (!_profiles.TryGetValue(deviceName ?? "", out profiles))
                _profiles[deviceName ?? ""] = profiles = new List<string>();
            // Removing the name first moves an existing entry to the front instead of duplicating
            // it. With a cap of 3 and the list [B, C, D], adding C gives [C, B, D]; adding E then
            // gives [E, C, B, D], which is trimmed to [E, C, B].
            profiles.Remove(profileName);
            profiles.Insert(0, profileName);
            // Trimming happens only on add, so a lower MaxRecentProfiles shortens a device's list
            // only the next time that device gets a profile.
            if (profiles.Count > MaxRecentProfiles)
                profiles.RemoveRange(MaxRecentProfiles, profiles.Count - MaxRecentProfiles);
        }

        public XElement XmlSerialize(string name)
        {
            return new XElement(name,
                                new XAttribute("IsRecentProfilesEnabled", IsRecentProfilesEnabled),
                                new XAttribute("MaxRecentProfiles", MaxRecentProfiles),
                                _profiles.Select(d => new XElement("Device", XmlDoc.CreateStringAttribute("Name", d.Key),
                                                                   d.Value.Select(p => new XElement("Profile", XmlDoc.CreateStringAttribute("Name", p))))));
        }

        public void XmlDeserialize(XElement xmlElement)
        {
            if (xmlElement == null)
                return;
            // Each attribute passes its current value as the fallback.
            IsRecentProfilesEnabled = xmlElement.GetAttribute("IsRecentProfilesEnabled", IsRecentProfilesEnabled);
            MaxRecentProfiles = xmlElement.GetAttribute("MaxRecentProfiles", MaxRecentProfiles);
            // Stored lists replace the current ones entirely, and a later Device element with the
            // same Name overwrites an earlier one.
            _profiles.Clear();
            foreach (XElement device in xmlElement.Elements("Device"))
                _profiles[device.GetAttribute("Name", "")] = device.Elements("Profile").Select(p => p.GetAttribute("Name", "")).ToList();
        }
    }

    public class RecodeOptionsDevicesAndProfiles
    {
        public RecodeOptionsDevicesAndProfiles()
        {
            RecentProfiles = new RecentProfiles();
        }

        public RecentProfiles RecentProfiles { get; private set; }

        public XElement XmlSerialize(string name)
        {
            return new XElement(name, RecentProfiles.XmlSerialize("RecentProfiles"));
        }

        public void XmlDeserialize(XElement xmlElement)
        {
            // A missing group element leaves the recent profiles untouched.
            if (xmlElement != null)
                RecentProfiles.XmlDeserialize(xmlElement.Element("RecentProfiles"));
        }
    }
}
