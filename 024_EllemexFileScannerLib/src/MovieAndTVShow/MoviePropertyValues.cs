/*
 * Holds the string results of MoviePropertiesDetector.DetectProperties, one property per detected
 * field; any field whose property was not found stays null.
 */
namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    public class MoviePropertyValues
    {
        #region Members

        public string Title { get; set; }

        public string Format { get; set; }

        public string VideoCodec { get; set; }

        public string VideoProfile { get; set; }

        public string VideoAPI { get; set; }

        public string AudioCodec { get; set; }

        public string AudioProfile { get; set; }

        public string AudioChannel { get; set; }

        public string ScreenSize { get; set; }

        public string ReleaseDate { get; set; }

        public string Language { get; set; }

        public string SubtitleLanguage { get; set; }

        public string CDs { get; set; }

        public string CDCount { get; set; }

        public string Container { get; set; }

        /// <summary>
        /// Season and Episode are set only for TV show names and may hold a parsed range or list,
        /// such as 02-04 or 02,03,04, rather than a single number.
        /// </summary>
        public string Season { get; set; }

        public string Episode { get; set; }

        #endregion
    }
}
