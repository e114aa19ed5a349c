using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Helper.SubOptions;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.ViewModels;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Chooses the devices and profiles a job list offers for its media type and remembers the
    /// choice of each media type in the options.
    /// </summary>
    public static class RecodeDeviceSelector
    {
        /// <summary>
        /// GUID of the device whose profiles take the quality from the source ("smart encode").
        /// </summary>
        public const string SupportSmartEncodeGUID = "{6B1B3C52-2D0A-4C55-9E0B-5E3A5C1F4D21}";

        /// <summary>
        /// The selectable devices with a profile that fits the media type: audio sources get the
        /// profiles without video, the others those with video.
        /// </summary>
        public static ObservableCollection<DevicePresenter> CreateDeviceListForMediaType(MediaSourceType mediaType, RecodeJobManager jobManager)
        {
            bool audio = IsAudio(mediaType);
            return new ObservableCollection<DevicePresenter>(
                DeviceHelper.SelectableDevices(jobManager)
                            .Where(d => d.BaseProfiles.Any(p => p.IsAvailable && HasVideo(p) != audio))
                            .Select(d => new DevicePresenter(d)));
        }

        /// <summary>
        /// The device a new job of the media type starts with: the stored default device, else the
        /// one chosen last, else the first that fits.
        /// </summary>
        public static RecodeDevice GetDefaultDevice(RecodeJobManager jobManager, MediaSourceType mediaType)
        {
            IStorableJobOptions options = GetOptionsInstance(mediaType);
            List<RecodeDevice> devices = CreateDeviceListForMediaType(mediaType, jobManager).Select(d => d.RecodeDevice).ToList();
            return devices.FirstOrDefault(d => !string.IsNullOrEmpty(options.DefaultDeviceGUID) && d.GUID == options.DefaultDeviceGUID)
                   ?? devices.FirstOrDefault(d => !string.IsNullOrEmpty(options.LastSelectedDeviceName) && d.Name == options.LastSelectedDeviceName)
                   ?? devices.FirstOrDefault();
        }

        public static IStorableJobOptions GetOptionsInstance(MediaSourceType mediaType)
        {
            return Locator.Options.DeviceProfileManager.GetJobOptions(mediaType);
        }

        public static string GetPreselectedProfileGUID(MediaSourceType mediaType)
        {
            return GetOptionsInstance(mediaType).LastSelectedProfileGUID;
        }

        public static void SetPreselectedProfileGUID(MediaSourceType mediaType, string guid)
        {
            GetOptionsInstance(mediaType).LastSelectedProfileGUID = guid;
        }

        public static ProfilePresenter GetProfilePresenterByGUID(IEnumerable<ProfilePresenter> profiles, string guid)
        {
            return string.IsNullOrEmpty(guid) ? null : profiles.FirstOrDefault(p => p.ProfileInfo != null && p.ProfileInfo.GUID == guid);
        }

        private static bool IsAudio(MediaSourceType mediaType)
        {
            return mediaType == MediaSourceType.AudioFile || mediaType == MediaSourceType.MediaFile || mediaType == MediaSourceType.MusicCd || mediaType == MediaSourceType.MusicCdTrack;
        }

        private static bool HasVideo(RecodeBaseProfile profile)
        {
            return profile.VideoFormatID.ID != VideoEncoding.Unknown;
        }
    }
}
