/*
 * Maps a Windows locale ID to the localized language name from the string resources, falling back
 * to the US English entry.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Utilities.Common;

namespace BackItUp.Infrastructure.Converters
{
    public class LCIDToLocalizedLanguageHelper
    {
        public const string IDS_TOKEN = "IDS_LANGUAGE_{0}";
        public static string LCIDToLocalizedString(Int32 LCID)
        {
            string result = ResourceProvider.LoadString("IDS_LANGUAGE_EN_US");
            try
            {
                // The culture name becomes the key suffix, so "de-DE" gives "IDS_LANGUAGE_DE_DE".
                // An unknown LCID throws; the catch traces it and the fallback stays.
                string token = new CultureInfo(LCID).Name.Replace("-", "_");
                result = ResourceProvider.LoadString(string.Format(IDS_TOKEN, token.ToUpperInvariant()));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message);
            }

            return result;
        }
    }
}
