using System;
using System.IO;
using System.Linq;
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Helper
{
    public static class MediaSourceTypeHelper
    {
        /// <summary>
        /// Tells an AVCHD structure from a Blu-ray one in a folder holding BDMV: an AVCHD camera
        /// stores it under an "AVCHD" folder (PRIVATE/AVCHD/BDMV) and names its playlists and
        /// clips with the short extensions (.MPL, .CPI, .MTS).
        /// </summary>
        public static MediaSourceType CheckIsAVCHDOrBD(string discPath)
        {
            var parts = discPath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            if (parts.Any(p => string.Equals(p, "AVCHD", StringComparison.OrdinalIgnoreCase)))
            {
                return MediaSourceType.AVCHD;
            }
            var clipInfo = Path.Combine(discPath, "BDMV", "CLIPINF");
            if (Directory.Exists(clipInfo) && Directory.EnumerateFiles(clipInfo, "*.cpi").Any())
            {
                return MediaSourceType.AVCHD;
            }
            return MediaSourceType.BDDisc;
        }
    }
}
