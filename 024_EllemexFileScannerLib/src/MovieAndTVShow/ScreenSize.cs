using System.Collections.Generic;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    /// <summary>
    /// This class provides the methods to detect the screen size of a video
    /// </summary>
    public class ScreenSize
    {
        #region Fields

        private string fileName;

        /// <summary>
        /// Each key is the normalised size. Every pattern also accepts a leading width of three or
        /// more digits joined by x or *, so 1920x1080 maps to 1080p. The suffix is optional, so a
        /// bare 480 also matches.
        /// </summary>
        private List<KeyValuePair<string, List<string>>> screenSizePatterns = new List<KeyValuePair<string, List<string>>>()
        {
            new KeyValuePair<string, List<string>>("360p", new List<string>(){"(?:\\d{3,}(?:x|\\*))?360(?:i|p?x?)",}),
            new KeyValuePair<string, List<string>>("368p", new List<string>(){"(?:\\d{3,}(?:x|\\*))?368(?:i|p?x?)",}),
            new KeyValuePair<string, List<string>>("480p", new List<string>(){"(?:\\d{3,}(?:x|\\*))?480(?:i|p?x?)",}),
            new KeyValuePair<string, List<string>>("576p", new List<string>(){"(?:\\d{3,}(?:x|\\*))?576(?:i|p?x?)",}),
            new KeyValuePair<string, List<string>>("720p", new List<string>(){"(?:\\d{3,}(?:x|\\*))?720(?:i|p?(?:50|60)?x?)","(?:\\d{3,}(?:x|\\*))?720(?:p(?:50|60)?x?)","(?:\\d{3,}(?:x|\\*))?720p?hd",}),
            new KeyValuePair<string, List<string>>("900p", new List<string>(){"(?:\\d{3,}(?:x|\\*))?900(?:i|p?x?)",}),
            new KeyValuePair<string, List<string>>("1080i", new List<string>(){"(?:\\d{3,}(?:x|\\*))?1080i",}),
            new KeyValuePair<string, List<string>>("1080p", new List<string>(){"(?:\\d{3,}(?:x|\\*))?1080p?x?","(?:\\d{3,}(?:x|\\*))?1080(?:p(?:50|60)?x?)","(?:\\d{3,}(?:x|\\*))?1080p?hd",}),
            new KeyValuePair<string, List<string>>("4K", new List<string>(){"(?:\\d{3,}(?:x|\\*))?2160(?:i|p?x?)",}),
        };

        #endregion

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenSize" /> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public ScreenSize(string fileName)
        {
            this.fileName = fileName;
        }

        #endregion

        /// <summary>
        /// Gets or sets the video screen size.
        /// </summary>
        /// <value>
        /// The video screen size.
        /// </value>
        public MovieProperty VideoScreenSize { get; set; }

        /// <summary>
        /// Detects the screen size.
        /// </summary>
        public void DetectScreenSize()
        {
            IList<MovieProperty> screenSizes = PropertyDetectHelper.Detect(this.fileName, "ScreenSize", this.screenSizePatterns);
            MovieProperty property = PropertyDetectHelper.GetTheBestPropertyValue(this.fileName, screenSizes);

            // This fallback runs only when no known size passes. It takes any width and height
            // pair of three or more digits each, with optional dashes around x or *, and the raw
            // matched text, such as 1280x544, becomes the value in place of the "size" key.
            if (property == null)
            {
                // Detect a plain width x height size if no known screen size is detected, for example:
                // the.walking.dead.s09e08.720x1280.4096x2160.end.web.x264-memento
                List<KeyValuePair<string, List<string>>> sizeSizePatterns = new List<KeyValuePair<string, List<string>>>()
                {
                    new KeyValuePair<string, List<string>>("size", new List<string>()
                    {
                            @"\d{3,}-?(?:x|\*)-?\d{3,}",
                    }),
                };
                screenSizes = PropertyDetectHelper.Detect(this.fileName, "ScreenSize", sizeSizePatterns);
                property = PropertyDetectHelper.GetTheBestPropertyValue(this.fileName, screenSizes);

                if (property != null)
                {
                    // Use the matched text as the value
                    property.Value = property.ValueGroup.Value;
                }
            }

            this.VideoScreenSize = property;
        }
    }
}
