using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Recode.Helper;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// The devices and profiles the jobs are made with. The last manager made is the one whose
    /// master profiles <see cref="GetMasterProfile"/> looks in.
    /// </summary>
    public class RecodeJobManager
    {
        private static RecodeJobManager _current;
        private readonly List<RecodeDevice> _devices = new List<RecodeDevice>();

        public RecodeJobManager()
        {
            _current = this;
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
