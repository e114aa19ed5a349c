using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Utilities;
using Ellemex.Recode.Utilities.ExtensionMethods;

namespace Ellemex.Recode.Helper.SubOptions
{
    /// <summary>
    /// The device and profile choices kept between runs: the job options of each media type and the
    /// profile the user chose on each device.
    /// </summary>
    public class RecodeDeviceProfileManager
    {
        private readonly Dictionary<MediaSourceType, RecodeOptionsJob> _jobOptions = new Dictionary<MediaSourceType, RecodeOptionsJob>();
        private readonly Dictionary<string, string> _userSelectedProfiles = new Dictionary<string, string>();

        /// <summary>
        /// The stored options of the jobs of a media type (made empty on first use).
        /// </summary>
        public IStorableJobOptions GetJobOptions(MediaSourceType mediaType)
        {
            RecodeOptionsJob options;
            if (!_jobOptions.TryGetValue(mediaType, out options))
            {
                _jobOptions[mediaType] = options = new RecodeOptionsJob();
            }
            return options;
        }

        /// <summary>
        /// Gives each device back the profile the user chose on it last time.
        /// </summary>
        public void InitializeDeviceArray(IEnumerable<RecodeDevice> devices)
        {
            foreach (RecodeDevice device in devices)
            {
                string guid;
                if (_userSelectedProfiles.TryGetValue(device.GUID, out guid) && device.BaseProfiles.Any(p => p.GUID == guid))
                {
                    device.UserSelectedProfileGUID = guid;
                }
            }
        }

        /// <summary>
        /// Keeps the profile the user chose on each device.
        /// </summary>
        public void RememberArraySettings(IEnumerable<RecodeDevice> devices)
        {
            foreach (RecodeDevice device in devices)
            {
                if (!string.IsNullOrEmpty(device.UserSelectedProfileGUID))
                {
                    _userSelectedProfiles[device.GUID] = device.UserSelectedProfileGUID;
                }
            }
        }

        public XElement XmlSerialize(string name)
        {
            return new XElement(name,
                                _jobOptions.Select(o => new XElement("Jobs", new XAttribute("MediaType", o.Key), o.Value.XmlSerialize("Jobs").Attributes())),
                                _userSelectedProfiles.Select(d => new XElement("Device",
                                                                               XmlDoc.CreateStringAttribute("GUID", d.Key),
                                                                               XmlDoc.CreateStringAttribute("UserSelectedProfileGUID", d.Value))));
        }

        public void XmlDeserialize(XElement xmlElement)
        {
            if (xmlElement == null)
                return;
            _jobOptions.Clear();
            foreach (XElement jobs in xmlElement.Elements("Jobs"))
            {
                var options = new RecodeOptionsJob();
                options.XmlDeserialize(jobs);
                _jobOptions[jobs.GetEnumAttribute("MediaType", MediaSourceType.VideoFile)] = options;
            }
            _userSelectedProfiles.Clear();
            foreach (XElement device in xmlElement.Elements("Device"))
            {
                _userSelectedProfiles[device.GetAttribute("GUID", "")] = device.GetAttribute("UserSelectedProfileGUID", "");
            }
        }
    }
}
