/*
 * Checks MoviePropertiesDetector, which splits a release-style file name into title, year and
 * technical tags, and for episodes into season and episode numbers. The second constructor
 * argument turns the episode rules on. With false, season and episode stay null even when the name
 * carries them. Each test builds one detector and reads the values of a single DetectProperties
 * call.
 */
using Ellemex.FileScannerLib.MovieAndTVShow;
using Xunit;

namespace Ellemex.FileScannerLib.Tests
{
    /// <summary>
    /// The file-name rules that MovieAnalyzeTask and TVShowAnalyzeTask read a movie or an episode
    /// with before they look it up online.
    /// </summary>
    public class MovieNameParsingTests
    {
        [Fact]
        public void ReleaseName_GivesTitleYearAndTheTechnicalTags()
        {
            // Dots become spaces in the title, x264 is reported as h264, DTS-HD as DTS, and the
            // extension becomes the container.
            var values = new MoviePropertiesDetector("The.Matrix.1999.1080p.BluRay.x264.DTS-HD.MA.5.1.mkv", false).DetectProperties();

            Assert.Equal("The Matrix", values.Title);
            Assert.Equal("1999", values.ReleaseDate);
            Assert.Equal("1080p", values.ScreenSize);
            Assert.Equal("BluRay", values.Format);
            Assert.Equal("h264", values.VideoCodec);
            Assert.Equal("DTS", values.AudioCodec);
            Assert.Equal("mkv", values.Container);
        }

        [Fact]
        public void VideoProfileAfterTheCodec_IsNotCutFromTheTitle()
        {
            // The profile is found in the text after the codec; its place must be taken in the
            // whole name, not in that tail, or the title loses "he.Ma...".
            var values = new MoviePropertiesDetector("The.Matrix.1999.x264.Hi10P.mkv", false).DetectProperties();

            Assert.Equal("The Matrix", values.Title);
        }

        [Fact]
        public void EpisodeName_GivesShowSeasonAndEpisode()
        {
            // Season and episode keep their leading zeros as text.
            var values = new MoviePropertiesDetector("Breaking.Bad.S02E05.720p.HDTV.x264.mkv", true).DetectProperties();

            Assert.Equal("Breaking Bad", values.Title);
            Assert.Equal("02", values.Season);
            Assert.Equal("05", values.Episode);
            Assert.Equal("720p", values.ScreenSize);
        }

        [Fact]
        public void EpisodeRange_IsKeptAsARange()
        {
            var values = new MoviePropertiesDetector("The.Office.S03E10-E12.720p.mkv", true).DetectProperties();

            Assert.Equal("The Office", values.Title);
            Assert.Equal("03", values.Season);
            // E10-E12 gives the range 10-12, with the second E dropped.
            Assert.Equal("10-12", values.Episode);
        }

        [Fact]
        public void YearsAfterTheEpisode_AreNotFurtherEpisodes()
        {
            // The four-digit numbers after S01E02 are not read as further episodes.
            var values = new MoviePropertiesDetector("Doctor.Who.S01E02.2005.2006.mkv", true).DetectProperties();

            Assert.Equal("01", values.Season);
            Assert.Equal("02", values.Episode);
        }

        [Fact]
        public void EpisodesJoinedByEt_AreAList()
        {
            var values = new MoviePropertiesDetector("Show.S01E02et03.mkv", true).DetectProperties();

            // "et" between two episode numbers joins them into a comma-separated list.
            Assert.Equal("02,03", values.Episode);
        }

        [Fact]
        public void YearThatBelongsToTheTitle_LeavesTheNextYearAsReleaseDate()
        {
            var values = new MoviePropertiesDetector("Blade.Runner.2049.2017.mkv", false).DetectProperties();

            // Of the two four-digit numbers, the first stays in the title and the second becomes
            // the release date.
            Assert.Equal("Blade Runner 2049", values.Title);
            Assert.Equal("2017", values.ReleaseDate);
        }

        [Fact]
        public void SeasonAndEpisode_AreReadOnlyForTVShows()
        {
            var values = new MoviePropertiesDetector("Breaking.Bad.S02E05.720p.mkv", false).DetectProperties();

            Assert.Null(values.Season);
            Assert.Null(values.Episode);
        }

        [Fact]
        public void CdNumber_IsTakenOutOfTheTitle()
        {
            var values = new MoviePropertiesDetector("Avatar.2009.CD2.avi", false).DetectProperties();

            // CD2 is taken out of the title together with the year, and only its number is kept.
            Assert.Equal("Avatar", values.Title);
            Assert.Equal("2", values.CDs);
            Assert.Equal("avi", values.Container);
        }
    }
}
