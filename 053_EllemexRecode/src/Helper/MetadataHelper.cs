using System;
using System.Globalization;
using NMTTranscoderLib;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Reads an item's meta information from the transcoder as text or numbers.
    /// </summary>
    public static class MetadataHelper
    {
        public static string GetMetaInfoStringValue(this INMTranscoderItemConfigurator configurator, string key)
        {
            return Convert.ToString(configurator.GetItemMetaInformation().GetValue(key), CultureInfo.InvariantCulture);
        }

        public static int GetMetaInfoIntValue(this INMTranscoderItemConfigurator configurator, string key)
        {
            return Convert.ToInt32(configurator.GetItemMetaInformation().GetValue(key), CultureInfo.InvariantCulture);
        }

        public static long GetMetaInfoLongValue(this INMTranscoderItemConfigurator configurator, string key)
        {
            return Convert.ToInt64(configurator.GetItemMetaInformation().GetValue(key), CultureInfo.InvariantCulture);
        }

        public static double GetMetaInfoDoubleValue(this INMTranscoderItemConfigurator configurator, string key)
        {
            return Convert.ToDouble(configurator.GetItemMetaInformation().GetValue(key), CultureInfo.InvariantCulture);
        }
    }
}
