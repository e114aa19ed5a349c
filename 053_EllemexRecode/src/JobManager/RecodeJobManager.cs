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
            profile.ContainerID.ID = element.GetEnumAttribute("ContainerID", ContainerFormats.Undefined);
            profile.VideoFormatID.ID = element.GetEnumAttribute("VideoFormatID", VideoEncoding.Unknown);
            profile.TargetTypeID.ID = element.GetEnumAttribute("TargetTypeID", TargetType.SaveToHDD);
            profile.VideoBitRateModeID.ID = element.GetEnumAttribute("VideoBitRateModeID", profile.VideoBitRateModeID.ID);
            profile.ResolutionX = element.GetIntAttribute("ResolutionX", 0);
            profile.ResolutionY = element.GetIntAttribute("ResolutionY", 0);
            profile.Audio.AudioFormatID.ID = element.GetEnumAttribute("AudioFormatID", AudioEncoding.Undefined);
            profile.Audio.AudioChannelID.ID = element.GetEnumAttribute("AudioChannelID", AudioChannel.Default);
            profile.Audio.AudioSamplingRateID.ID = (AudioSamplingRate)element.GetIntAttribute("AudioSamplingRateID", 0);
            return profile;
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
