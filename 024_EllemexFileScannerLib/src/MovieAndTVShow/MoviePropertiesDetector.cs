/*
 * Parses a media file name into a MoviePropertyValues record. The constructor builds one detector
 * per property from the file name, and DetectProperties runs them in a fixed order, copying each
 * value found into the record and collecting the matched spans. Those spans are then overwritten
 * with backslashes of equal length, so the masked name keeps the original indexes. For TV shows
 * only, season and episode detection runs on this masked name and masks its own match. The first
 * piece of the masked name that holds more than separators becomes the title, with release-date
 * choice and bracket-prefix handling applied around it.
 */
using Ellemex.Library.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.FileScannerLib.MovieAndTVShow
{
    /// <summary>
    /// This class provides interface to detect the properties basing on the given argument
    /// </summary>
    public class MoviePropertiesDetector
    {
        #region Fields

        /// <summary>
        /// The unmodified file name; every ValueGroup Index and Length refers to positions in this
        /// string, and the masked copy built in DetectProperties keeps the same length so those
        /// positions stay valid.
        /// </summary>
        private string fileName;
        private Format format;
        private VideoCodec videoCodec;
        private AudioCodec audioCodec;
        private ScreenSize screenSize;
        private Date releaseDate;
        private Language language;
        private VideoCDs cds;
        private Container container;
        /// <summary>
        /// Built without a name: it receives the masked name in DetectProperties, so text already
        /// claimed by other properties can't match its patterns, including the bare-number pattern.
        /// </summary>
        private SeasonsAndEpisodes seasonsAndEpisodes;
        private bool isTVShow;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MoviePropertiesDetector" /> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="isTVShow">if set to <c>true</c> [is tv show].</param>
        public MoviePropertiesDetector(string fileName, bool isTVShow)
        {
            this.fileName = fileName;
            this.isTVShow = isTVShow;
            // Initialize only constructs the detectors; nothing is matched until DetectProperties
            // is called.
            this.Initialize();
        }

        #endregion

        #region Detect Methods

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Initialize()
        {
            // Each detector gets the original name; screen-size matching, for one, runs its regex
            // patterns on it and keeps the longest match bounded by separators or the string ends.
            this.format = new Format(this.fileName);
            this.videoCodec = new VideoCodec(this.fileName);
            this.audioCodec = new AudioCodec(this.fileName);
            this.screenSize = new ScreenSize(this.fileName);
            this.releaseDate = new Date(this.fileName);
            this.language = new Language(this.fileName);
            this.cds = new VideoCDs(this.fileName);
            this.container = new Container(this.fileName);
            this.seasonsAndEpisodes = new SeasonsAndEpisodes();
        }

        /// <summary>
        /// Detects the properties.
        /// </summary>
        /// <returns></returns>
        public MoviePropertyValues DetectProperties()
        {
            // pos collects every property found; the masking loop below covers only those added
            // before it runs, and mpv is the record returned to the caller.
            var pos = new List<MovieProperty>();
            var mpv = new MoviePropertyValues();

            // Detect the format
            this.format.DetectFormat();
            if (this.format.VideoFormat != null)
            {
                pos.Add(this.format.VideoFormat);
                mpv.Format = this.format.VideoFormat.Value;
            }

            // Detect the video codec and its profiles
            this.videoCodec.DetectVideoCodec();
            if (this.videoCodec.Codec != null)
            {
                pos.Add(this.videoCodec.Codec);
                mpv.VideoCodec = this.videoCodec.Codec.Value;
            }

            if (this.videoCodec.Profile != null)
            {
                pos.Add(this.videoCodec.Profile);
                mpv.VideoProfile = this.videoCodec.Profile.Value;
            }

            if (this.videoCodec.API != null)
            {
                pos.Add(this.videoCodec.API);
                mpv.VideoAPI = this.videoCodec.API.Value;
            }

            // Detect the audio codec and its profiles
            this.audioCodec.DetectAudioCodec();
            if (this.audioCodec.Codec != null)
            {
                pos.Add(this.audioCodec.Codec);
                mpv.AudioCodec = this.audioCodec.Codec.Value;
            }

            if (this.audioCodec.Profile != null)
            {
                pos.Add(this.audioCodec.Profile);
                mpv.AudioProfile = this.audioCodec.Profile.Value;
            }

            if (this.audioCodec.Channel != null)
            {
                pos.Add(this.audioCodec.Channel);
                mpv.AudioChannel = this.audioCodec.Channel.Value;
            }

            // Detect the screen size
            this.screenSize.DetectScreenSize();
            if (this.screenSize.VideoScreenSize != null)
            {
                pos.Add(this.screenSize.VideoScreenSize);
                mpv.ScreenSize = this.screenSize.VideoScreenSize.Value;
            }

            // Set when the date detector reports no single ReleaseDate but does have MatchedDates;
            // the choice between those dates waits until the title is known, because an unmasked
            // date can be part of the title text.
            bool hasMultiReleaseDates = false;
            this.releaseDate.DetectDate();
            if (this.releaseDate.ReleaseDate != null)
            {
                pos.Add(this.releaseDate.ReleaseDate);
                mpv.ReleaseDate = this.releaseDate.ReleaseDate.Value;
            }
            else if (this.releaseDate.MatchedDates != null)
            {
                hasMultiReleaseDates = true;
            }

            // Detect the language
            this.language.DetectLanguage();
            if (this.language.VideoLanguage != null)
            {
                pos.Add(this.language.VideoLanguage);
                mpv.Language = this.language.VideoLanguage.Value;
            }

            if (this.language.VideoSubtitleLanguage != null)
            {
                pos.Add(this.language.VideoSubtitleLanguage);
                mpv.SubtitleLanguage = this.language.VideoSubtitleLanguage.Value;
            }

            // Detect the CDs
            this.cds.DetectCDs();
            if (this.cds.VideoCD != null)
            {
                pos.Add(this.cds.VideoCD);
                mpv.CDs = this.cds.VideoCD.Value;
            }

            if (this.cds.CDCount != null)
            {
                pos.Add(this.cds.CDCount);
                mpv.CDCount = this.cds.CDCount.Value;
            }

            // Detect the container
            this.container.DetectContainer();
            if (this.container.VideoContainer != null)
            {
                pos.Add(this.container.VideoContainer);
                mpv.Container = this.container.VideoContainer.Value;
            }

            // Update the fileName, replace every detected value with backslash characters
            string newFileName = this.fileName;
            // Each span is replaced by as many backslashes as it is long, so the string length
            // never changes and later spans, whose indexes refer to the original name, still point
            // at the right characters. For example, in Movie.2010.1080p.mkv a 1080p span at index
            // 11 with length 5 turns positions 11 to 15 into backslashes, and the length stays 20.
            // Items without a ValueGroup are skipped.
            foreach (var item in pos)
            {
                if (item.ValueGroup != null)
                {
                    int index = item.ValueGroup.Index;
                    int length = item.ValueGroup.Length;
                    string temp = new string('\\', length);
                    newFileName = newFileName.Substring(0, index) + temp + newFileName.Substring(index + length);
                }
            }

            // Season and episode detection runs last and on the masked name, so digits already
            // claimed, such as a screen size, are backslashes and can't match its number patterns.
            // Both properties take the whole match as their ValueGroup, so for S01E02 the same
            // span may be masked twice, which is harmless.
            if (this.isTVShow)
            {
                // Detect the season and episode of TVShow
                this.seasonsAndEpisodes.DetectSeasonEpisode(newFileName);
                if (this.seasonsAndEpisodes.TVShowSeason != null)
                {
                    pos.Add(this.seasonsAndEpisodes.TVShowSeason);
                    mpv.Season = this.seasonsAndEpisodes.TVShowSeason.Value;

                    if (this.seasonsAndEpisodes.TVShowSeason.ValueGroup != null)
                    {
                        int index = this.seasonsAndEpisodes.TVShowSeason.ValueGroup.Index;
                        int length = this.seasonsAndEpisodes.TVShowSeason.ValueGroup.Length;
                        string temp = new string('\\', length);
                        newFileName = newFileName.Substring(0, index) + temp + newFileName.Substring(index + length);
                    }
                }

                if (this.seasonsAndEpisodes.TVShowEpisode != null)
                {
                    pos.Add(this.seasonsAndEpisodes.TVShowEpisode);
                    mpv.Episode = this.seasonsAndEpisodes.TVShowEpisode.Value;

                    if (this.seasonsAndEpisodes.TVShowEpisode.ValueGroup != null)
                    {
                        int index = this.seasonsAndEpisodes.TVShowEpisode.ValueGroup.Index;
                        int length = this.seasonsAndEpisodes.TVShowEpisode.ValueGroup.Length;
                        string temp = new string('\\', length);
                        newFileName = newFileName.Substring(0, index) + temp + newFileName.Substring(index + length);
                    }
                }
            }

            // The left of the tmp string is the title of the movie, search the first non-empty string as the title
            string title = newFileName.Split(new[] { '\\' }).FirstOrDefault(
                item => !item.TrimStart(PropertyDetectHelper.Separator.ToArray()).TrimEnd(PropertyDetectHelper.Separator.ToArray()).IsNullOrEmpty());
            // The title above is the first backslash-delimited piece that still holds something
            // other than separators. When several dates matched, the first one is used unless it
            // lies inside that title, in which case the second is taken; the chosen date becomes
            // the ReleaseDate value.
            if (hasMultiReleaseDates)
            {
                string releaseDate = this.releaseDate.MatchedDates.ElementAt(0).Value;
                if (title.Contains(releaseDate))
                {
                    // Release date may be the title itself, for example: 8mile 2002 2160p WEB-DL DD5.1 H.264-AJP69
                    // Take the second result as the release date
                    releaseDate = this.releaseDate.MatchedDates.ElementAt(1).Value;
                }

                var property = new MovieProperty("ReleaseDate");
                property.Value = releaseDate;
                pos.Add(property);
                mpv.ReleaseDate = releaseDate;
            }

            // The separator set here leaves out '[' and ']', unlike
            // PropertyDetectHelper.Separator, so a leading bracket survives this trim for the
            // check below.
            if (!title.IsNullOrEmpty())
            {
                // Removed the splitor chars
                string separator = ".,_- (){}!@#$%^&+";
                title = title.TrimStart(separator.ToArray());

                if (!title.IsNullOrEmpty() && title.ElementAt(0) == '[' && title.Contains("]"))
                {
                    // Some files has the title like this: [王国][BD-mini][第01集][1080P] foo.mkv
                    int index = title.LastIndexOf(']');
                    // If the last ']' is the final character there is no text after it, and the
                    // bracketed title is kept as it is.
                    if (index < title.Length - 1)
                    {
                        // Take the text after the last `]` as the title
                        title = title.Substring(index + 1);
                    }
                }
            }

            if (!title.IsNullOrEmpty())
            {
                var property = new MovieProperty("Title");
                string tmp = string.Empty;
                // Each separator character becomes one space, so runs are not collapsed:
                // Some.Movie_-_Name gives Some Movie   Name with three spaces.
                foreach (char item in title)
                {
                    if (!PropertyDetectHelper.Separator.ToArray().Contains(item))
                    {
                        tmp += item.ToString();
                    }
                    else if (tmp != null)
                    {
                        tmp += " ";
                    }
                }

                // An empty trim-character array makes TrimStart and TrimEnd strip white space,
                // which removes the spaces left by leading or trailing separators: The.Matrix.
                // becomes The Matrix.
                property.Value = tmp.TrimStart(new char[] { }).TrimEnd(new char[] { });
                pos.Add(property);
                mpv.Title = property.Value;
            }

            // Fields whose property was not found, including Season and Episode for names not
            // flagged as TV shows and Title when no piece is left, remain null.
            return mpv;
        }

        #endregion
    }
}
