using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.Utilities;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// The devices and profiles the jobs are made with, read from Devices.xml beside the assembly:
    /// one Device element (GUID, Name, DefaultProfileGUID) per device, one Profile element per
    /// master profile, its attributes named after the profile's settings. The last manager made is
    /// the one whose master profiles <see cref="GetMasterProfile"/> looks in.
    /// </summary>
    public class RecodeJobManager
    {
        private static RecodeJobManager _current;
        private readonly List<RecodeDevice> _devices = new List<RecodeDevice>();

        public const string DevicesFileName = "Devices.xml";

        public RecodeJobManager()
        {
            _current = this;
            var path = Path.Combine(Path.GetDirectoryName(typeof(RecodeJobManager).Assembly.Location), DevicesFileName);
            if (File.Exists(path))
            {
                LoadDevices(XDocument.Load(path).Root);
            }
        }

        private void LoadDevices(XElement root)
        {
            foreach (var deviceElement in root.Elements("Device"))
            {
                var device = new RecodeDevice(deviceElement.GetAttribute("GUID", ""), deviceElement.GetAttribute("Name", ""));
                device.DefaultProfileGUID = deviceElement.GetAttribute<string>("DefaultProfileGUID", null);
                foreach (var profileElement in deviceElement.Elements("Profile"))
                {
                    device.BaseProfiles.Add(ReadProfile(profileElement, device.GUID));
                }
                _devices.Add(device);
            }
        }

        private static RecodeBaseProfile ReadProfile(XElement element, string deviceGuid)
        {
            var profile = new RecodeBaseProfile(true);
            profile.GUID = element.GetAttribute("GUID", "");
            profile.DeviceGUID = deviceGuid;
            profile.ProfileName = element.GetAttribute("ProfileName", "");
            profile.MenuItemPath = element.GetAttribute("MenuItemPath", "");
            profile.IsUniversal = element.GetBoolAttribute("IsUniversal", false);
            // The container and target of a profile that names none: none, and the hard disk.
            profile.ContainerID.ID = ContainerFormats.Undefined;
            profile.TargetTypeID.ID = TargetType.SaveToHDD;
            ReadSettings(element, profile);
            return profile;
        }

        /// <summary>
        /// Takes a profile's settings from a Profile element's attributes; a setting the element
        /// leaves out (or can't be read) keeps its value.
        /// </summary>
        internal static void ReadSettings(XElement element, RecodeBaseProfile profile)
        {
            foreach (var setting in Settings(profile))
            {
                setting.Value.Read(element, setting.Key);
            }
            profile.SubProfile = element.GetEnumAttribute("SubProfile", profile.SubProfile);
            profile.HardwareAcceleration = element.GetEnumAttribute("HardwareAcceleration", profile.HardwareAcceleration);
            profile.ResolutionX = element.GetIntAttribute("ResolutionX", profile.ResolutionX);
            profile.ResolutionY = element.GetIntAttribute("ResolutionY", profile.ResolutionY);
            profile.HasCustomVideoQuality = element.GetBoolAttribute("HasCustomVideoQuality", profile.HasCustomVideoQuality);
            profile.VideoQuality = element.GetAttribute("VideoQuality", profile.VideoQuality);
            profile.VBRVideoQuality = element.GetAttribute("VBRVideoQuality", profile.VBRVideoQuality);
            profile.Audio.AudioQuality = element.GetIntAttribute("AudioQuality", profile.Audio.AudioQuality);
            profile.Audio.CompressionLevel = element.GetIntAttribute("CompressionLevel", profile.Audio.CompressionLevel);
            profile.Audio.AmpFactor = element.GetIntAttribute("AmpFactor", profile.Audio.AmpFactor);
        }

        /// <summary>
        /// A profile's settings (all that <see cref="RecodeBaseProfile.CopyFrom"/> copies, but its
        /// identity and limits) as a Profile element that <see cref="ReadSettings"/> reads.
        /// </summary>
        internal static XElement WriteProfile(RecodeBaseProfile profile)
        {
            var element = new XElement("Profile",
                                       new XAttribute("SubProfile", profile.SubProfile),
                                       new XAttribute("HardwareAcceleration", profile.HardwareAcceleration),
                                       new XAttribute("ResolutionX", profile.ResolutionX),
                                       new XAttribute("ResolutionY", profile.ResolutionY),
                                       new XAttribute("HasCustomVideoQuality", profile.HasCustomVideoQuality),
                                       new XAttribute("VideoQuality", profile.VideoQuality),
                                       new XAttribute("VBRVideoQuality", profile.VBRVideoQuality),
                                       new XAttribute("AudioQuality", profile.Audio.AudioQuality),
                                       new XAttribute("CompressionLevel", profile.Audio.CompressionLevel),
                                       new XAttribute("AmpFactor", profile.Audio.AmpFactor));
            foreach (var setting in Settings(profile))
            {
                setting.Value.Write(element, setting.Key);
            }
            return element;
        }

        /// <summary>
        /// The settings of a profile and of its audio that are profile attributes, by the names a
        /// Profile element gives them.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, IProfileSetting>> Settings(RecodeBaseProfile profile)
        {
            return new object[] { profile, profile.Audio }.SelectMany(owner => owner.GetType().GetProperties()
                .Where(property => typeof(IProfileSetting).IsAssignableFrom(property.PropertyType))
                .Select(property => new KeyValuePair<string, IProfileSetting>(property.Name, (IProfileSetting)property.GetValue(owner))));
        }

        public IEnumerable<RecodeDevice> AllDevices
        {
            get { return _devices; }
        }

        public IEnumerable<RecodeBaseProfile> AllBaseProfiles
        {
            get { return _devices.SelectMany(device => device.BaseProfiles); }
        }

        public RecodeBaseProfile GetProfileByGUID(string guid)
        {
            return guid == null ? null : AllBaseProfiles.FirstOrDefault(profile => guid.Equals(profile.GUID, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// The master profile of a profile: the profile it was made from (its parent), else the
        /// profile with its id; null when the manager holds neither.
        /// </summary>
        public static RecodeBaseProfile GetMasterProfile(RecodeBaseProfile profile)
        {
            if (profile == null || _current == null)
            {
                return null;
            }
            return _current.GetProfileByGUID(profile.ParentGUID) ?? _current.GetProfileByGUID(profile.GUID);
        }
    }
}
