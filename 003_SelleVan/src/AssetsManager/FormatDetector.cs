/*
 * Classifies media file names by extension (.mpg as SD, .mp4 as HD) or by a name suffix for aspect
 * ratio, TV standard or thumbnail. Each test returns true and puts the name with the matched part
 * removed into oddName, or returns false with oddName null. Suffix tests look at the end of the
 * string as given, so the caller must remove the extension first: "clip_PAL.mp4" does not end in
 * "_PAL".
 */
using System;

using SelleVan.Common;
using System.IO;

namespace SelleVan.AssetsManager
{
    internal static class FormatDetector
    {
        /// <summary>
        /// Matches any path with a .mpg extension, compared ignoring case.
        /// </summary>
        internal static bool IsSD(string name, out string oddName)
        {
            return NameExtensionDetect(name, ".mpg", out oddName);
        }

        internal static bool IsHD(string name, out string oddName)
        {
            return NameExtensionDetect(name, ".mp4", out oddName);
        }

        internal static bool Is4X3(string name, out string oddName)
        {
            // "_4_3" is tried first, then "_S"; oddName comes from whichever matched, so
            // "clip_4_3" gives "clip".
            return NameRightPartDetect(name, "_4_3", out oddName)
                || NameRightPartDetect(name, "_S", out oddName);
        }
        internal static bool Is16X9(string name, out string oddName)
        {
            // "_W" ignores case too, so any name ending in "_w" counts as 16:9.
            return NameRightPartDetect(name, "_16_9", out oddName)
                || NameRightPartDetect(name, "_W", out oddName);
        }

        internal static bool IsPAL(string name, out string oddName)
        {
            return NameRightPartDetect(name, "_PAL", out oddName);
        }
        internal static bool IsNTSC(string name, out string oddName)
        {
            return NameRightPartDetect(name, "_NTSC", out oddName);
        }

        internal static bool IsThumb(string name, out string oddName)
        {
            return NameRightPartDetect(name, "_Thumb", out oddName);
        }


        private static bool NameExtensionDetect(string name, string nameExt, out string oddName)
        {
            oddName = null;
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            string ext = Path.GetExtension(name);
            if (string.Compare(ext, nameExt, StringComparison.OrdinalIgnoreCase) == 0)
            {
                // oddName is the bare file name without directory or extension: "C:\v\intro.MP4"
                // gives "intro".
                oddName = Path.GetFileNameWithoutExtension(name);
                return true;
            }
            return false;
        }

        private static bool NameRightPartDetect(string name, string detectStr, out string oddName)
        {
            oddName = null;
            int detectlen = detectStr.Length;
                // Negative Lookbagain rule for the name <Pattern length> can not be greater than total name length of not having extension
                // Negative Lookbagain rule for the name <NullOrEmpty> means we can continue process
            if (string.IsNullOrEmpty(name) || name.Length < detectlen)
            {
                return false;
            }

            int namelen = name.Length;
            // Compares the last detectStr.Length characters ignoring case: "Sunset_PAL" (10 chars)
            // against "_PAL" (4) checks the substring from index 6.
            if (string.Compare(name.Substring(namelen - detectlen, detectlen), detectStr, StringComparison.OrdinalIgnoreCase) == 0)
            {
            	// Keeps everything before the suffix, so "Sunset_PAL" yields "Sunset".
            	oddName = name.Substring(0, namelen - detectlen);
            	return true;
            }
            
            return false;
        }
	}
}
