using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Ellemex.Framework.SmmContracts.MediaLibrary;
using Elnolin.Sdk.Localizations;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.ViewModels
{
    /// <summary>
    /// Checks and values the publish entries use.
    /// </summary>
    internal static class PublishExtensions
    {
        /// <summary>
        /// Regions that broadcast NTSC (60 Hz); all others use PAL or SECAM (50 Hz), which publish as PAL.
        /// </summary>
        private static readonly HashSet<string> NtscRegions = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "US", "CA", "MX", "JP", "KR", "TW", "PH", "BR", "BO", "CL", "CO", "CR", "CU", "DO", "EC", "SV", "GT", "HN",
            "NI", "PA", "PE", "PR", "VE", "BS", "BB", "JM", "TT", "BZ", "GU", "MM", "AS", "MP", "VI", "AG", "KN", "LC",
        };

        /// <summary>
        /// The text, or the fallback when the text is empty.
        /// </summary>
        public static string OrFallback(this string self, string fallback)
        {
            return string.IsNullOrEmpty(self) ? fallback : self;
        }

        /// <summary>
        /// A library item can be published when its file is there to read: no error, not offline.
        /// </summary>
        public static bool IsValidForPublishing(this LibraryItemViewModel self)
        {
            return self != null && self.ErrorState == ErrorState.None && !self.IsFileOffline;
        }

        /// <summary>
        /// Whether the mode publishes PAL; the regional setting follows the TV standard of the user's region.
        /// </summary>
        public static bool IsPal(this PublishVideoMode self)
        {
            switch (self)
            {
                case PublishVideoMode.Pal:
                    return true;
                case PublishVideoMode.Ntsc:
                    return false;
                default:
                    return !NtscRegions.Contains(RegionInfo.CurrentRegion.TwoLetterISORegionName);
            }
        }
    }
}
