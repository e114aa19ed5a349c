/*
 * Strips trailing country or language words and a DL marker from a title. Each is removed only
 * when it follows a space at the end of the name.
 */
using System;
using System.Collections.Generic;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    public sealed class Others
    {
        /// <summary>
        /// The constructor is private, so the class is used only through its static method.
        /// </summary>
        private Others()
        {

        }
        // Format for non TV Shows is 
        // name-YYYY-[country]-[DL].format.format etc

        private static List<string> countries = new List<string>()
          {
              "China",
              "Chinese",
              "USA",
              "American",
              "England",
              "English",
              "Japan",
              "Japanese",
              "Italy",
              "Italian",
              "France",
              "French",
              "Spain",
              "Spanish",
              "Portugal",
              "Portuguese",
              "Germany",
              "German",
              "Denmark",
              "Danish",
              "Netherlands",
              "Dutch",
              "Australia",
              "Australian",
              "New Zealand",
              "Singapore",
              "Thailand",
              "Thai",
              "India",
              "Hindi",
              "South Korea",
              "North Korea",
              "Korea",
              "Korean",
              "Malaysia",
              "Malaysian",
              "the Philippines",
              "Philippines",
              "Filipino",
              "Indonesia",
              "Indonesian",

          };

        const string DL = "DL";

        /// <summary>
        /// Null or empty input is returned unchanged. Matching ignores case and removes the word
        /// together with the space before it. Countries are tried once each, in list order, so Name
        /// China Chinese loses only Chinese, while Name Chinese China loses both.
        /// </summary>
        public static string RemoveOthers(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return name;
            }

            bool hasRemoveDL = false;
            if (name.EndsWith(" " + DL, StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(0, name.Length - DL.Length - 1);
                hasRemoveDL = true;
            }

            foreach (var country in countries)
            {
                if (name.EndsWith(" " + country, StringComparison.OrdinalIgnoreCase))
                {
                    name = name.Substring(0, name.Length - country.Length - 1);
                }
            }

            // DL is removed at most once: Name DL USA ends as Name, but Name DL USA DL keeps its
            // inner DL.
            if (!hasRemoveDL && name.EndsWith(" " + DL, StringComparison.OrdinalIgnoreCase))
            {
                name = name.Substring(0, name.Length - DL.Length - 1);
            }
            return name;
        }
    }
}
