using System.Collections.Generic;
using System.Linq;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// What an output container allows (subtitles, file extension) and which devices can be chosen.
    /// </summary>
    public static class DeviceHelper
    {
        /// <summary>
        /// Subtitle streams are embedded only in MKV and MP4 outputs.
        /// </summary>
        public static bool SupportsMkvOrMp4SubtitleFeatures(ContainerFormats container)
        {
            return container == ContainerFormats.MKV || container == ContainerFormats.MP4;
        }

        /// <summary>
        /// Subtitles are written beside the output as files for the video containers that don't
        /// embed them.
        /// </summary>
        public static bool SupportsExternalSubtitleExport(ContainerFormats container)
        {
            switch (container)
            {
                case ContainerFormats.AVI:
                case ContainerFormats.MPG:
                case ContainerFormats.WMV:
                case ContainerFormats.M2TS:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// The file extension of a container, without the dot.
        /// </summary>
        public static string Ext(ContainerFormats container)
        {
            switch (container)
            {
                case ContainerFormats.MKV:
                case ContainerFormats.MatroskaClass:
                    return "mkv";
                case ContainerFormats.MP4:
                case ContainerFormats.MP4_AVC:
                    return "mp4";
                case ContainerFormats.MP4_AAC:
                    return "m4a";
                case ContainerFormats.MPEG2:
                    return "mpg";
                case ContainerFormats.IsoFile:
                    return "iso";
                case ContainerFormats.AVCHD:
                case ContainerFormats.BlueRay:
                    return "m2ts";
                default:
                    return container.ToString().ToLowerInvariant();
            }
        }

        /// <summary>
        /// The devices that have at least one profile that can be used.
        /// </summary>
        public static IEnumerable<RecodeDevice> SelectableDevices(RecodeJobManager jobManager)
        {
            return jobManager.AllDevices.Where(device => device.BaseProfiles.Any(profile => profile.IsAvailable)).ToList();
        }
    }
}
