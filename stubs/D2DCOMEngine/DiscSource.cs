// Stand-in for the engine's disc reader: a disc is the root of a ready optical drive or, where
// there is none, the folder named by D2D_DISC_FOLDER (environment) or the D2DDiscFolder
// appSetting. Its kind and titles are read from the folders on it.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using D2DCOM;

namespace D2DCOMEngine
{
    internal static class DiscSource
    {
        /// <summary>The disc's root folder, or null when no disc is in.</summary>
        public static string FindDisc()
        {
            var drive = DriveInfo.GetDrives().FirstOrDefault(o => o.DriveType == DriveType.CDRom && o.IsReady);
            if (drive != null)
                return drive.RootDirectory.FullName;
            var folder = Environment.GetEnvironmentVariable("D2D_DISC_FOLDER");
            if (string.IsNullOrEmpty(folder))
                folder = ConfigurationManager.AppSettings["D2DDiscFolder"];
            return !string.IsNullOrEmpty(folder) && Directory.Exists(folder) ? folder : null;
        }

        /// <summary>
        /// The disc's kind and its titles (each a name and its files, in play order).
        /// </summary>
        internal static SourceType Read(string root, List<SourceTitle> titles)
        {
            var videoTs = Path.Combine(root, "VIDEO_TS");
            if (Directory.Exists(videoTs))
            {
                // A DVD title is the VTS_nn_1..9.VOB set of one title set.
                foreach (var set in Directory.GetFiles(videoTs, "VTS_*_*.VOB")
                    .Where(f => !Path.GetFileNameWithoutExtension(f).EndsWith("_0", StringComparison.Ordinal))
                    .GroupBy(f => Path.GetFileName(f).Substring(0, 6)).OrderBy(g => g.Key, StringComparer.OrdinalIgnoreCase))
                {
                    titles.Add(new SourceTitle(set.Key, set.OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList()));
                }
                return SourceType.DVD;
            }
            var avchdStream = Path.Combine(root, "PRIVATE", "AVCHD", "BDMV", "STREAM");
            if (Directory.Exists(avchdStream))
            {
                AddFiles(avchdStream, "*.MTS", titles);
                return SourceType.AVCHD;
            }
            var bdStream = Path.Combine(root, "BDMV", "STREAM");
            if (Directory.Exists(bdStream))
            {
                AddFiles(bdStream, "*.m2ts", titles);
                if (titles.Count > 0)
                    return SourceType.BD;
                AddFiles(bdStream, "*.mts", titles);
                return titles.Count > 0 ? SourceType.AVCHD : SourceType.NOT_SUPPORTED;
            }
            AddFiles(root, "*.cda", titles);
            if (titles.Count == 0)
                AddFiles(root, "*.wav", titles);
            return titles.Count > 0 ? SourceType.AUDIO : SourceType.NOT_SUPPORTED;
        }

        private static void AddFiles(string folder, string pattern, List<SourceTitle> titles)
        {
            foreach (var file in Directory.GetFiles(folder, pattern).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                titles.Add(new SourceTitle(Path.GetFileNameWithoutExtension(file), new List<string> { file }));
        }
    }
}
