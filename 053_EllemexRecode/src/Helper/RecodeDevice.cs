using System;
using System.Collections.Generic;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// An output device (player, phone, disc, file format group) with the profiles made for it:
    /// its master profiles and the profiles the user saved for it.
    /// </summary>
    public class RecodeDevice
    {
        public RecodeDevice(string guid, string name)
        {
            GUID = guid;
            Name = name;
            BaseProfiles = new List<RecodeBaseProfile>();
        }

        public string GUID { get; private set; }

        public string Name { get; private set; }

        public List<RecodeBaseProfile> BaseProfiles { get; private set; }

        public string DefaultProfileGUID { get; set; }

        /// <summary>
        /// The profile chosen for the device when none was chosen by the user.
        /// </summary>
        public string PreselectedProfileGUID
        {
            get { return UserSelectedProfileGUID ?? DefaultProfileGUID; }
        }

        public string UserSelectedProfileGUID { get; set; }

        /// <summary>
        /// Saves the settings of a profile under a new name as the user's profile of this device;
        /// its parent is the master profile it was made from.
        /// </summary>
        public RecodeBaseProfile AddUserProfile(RecodeBaseProfile baseProfile, string name)
        {
            var profile = new RecodeBaseProfile(true);
            profile.CopyFrom(baseProfile, true, true);
            profile.ParentGUID = baseProfile.ParentGUID ?? baseProfile.GUID;
            profile.GUID = Guid.NewGuid().ToString();
            profile.DeviceGUID = GUID;
            profile.ProfileName = name;
            profile.IsNew = true;
            BaseProfiles.Add(profile);
            return profile;
        }
    }
}
