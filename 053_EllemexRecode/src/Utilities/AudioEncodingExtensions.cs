using System;
using System.Linq;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.Utilities
{
    public static class AudioEncodingExtensions
    {
        /// <summary>
        /// Adds the format's name to a comma-separated list of codec names, once: "AC3" then DTS
        /// gives "AC3, DTS"; a name already listed leaves the list as it is.
        /// </summary>
        public static string AddAudioCodec(this AudioEncoding format, string codecs)
        {
            string name = format.ToString();
            if (string.IsNullOrEmpty(codecs))
            {
                return name;
            }
            if (codecs.Split(new[] { ", " }, StringSplitOptions.None).Contains(name))
            {
                return codecs;
            }
            return codecs + ", " + name;
        }
    }
}
