/*
 * Exercises rules that need no running transcode: the trimmed length of a range, the trim view's
 * own range, how a profile's resolution choice turns into a width and height against a source
 * size, disc-label conversion, the audio settings an encoder gives past its profile's streams, and
 * subtitle language tags under a German interface. DeviceSelectionTests ties a device's
 * selectability to the availability of its profiles. PathScannerTests builds a folder tree of DVD,
 * Blu-ray and loose files in its constructor and deletes it in Dispose. xUnit makes a new instance
 * for each test, so each scan test gets a tree of its own under a fresh random root.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using Ellemex.Recode.JobManager;
using Ellemex.Recode.ViewModels;
using Xunit;
using ResolutionSelection = Ellemex.Recode.CommonContracts.Encoding.Resolution;

namespace RecodeCore.Tests
{
    public class MediaRulesTests
    {
        [Fact]
        public void TrimKeepsStartToEndAndAnEndOfZeroOrBelowOrPastTheItemMeansItsEnd()
        {
            // From 10 s to 40 s of a 60000 ms item the trimmed duration is 40 - 10 = 30 s.
            var range = new TrimRange { Start = TimeSpan.FromSeconds(10), End = TimeSpan.FromSeconds(40) };
            Assert.Equal(TimeSpan.FromSeconds(30), range.GetTrimmedDuration(60000));

            // An end of zero stands for the item's end, so the duration is 60 - 10 = 50 s.
            range.End = TimeSpan.Zero;
            Assert.Equal(TimeSpan.FromSeconds(50), range.GetTrimmedDuration(60000));

            // The trim view's end at the item's end.
            range.End = TimeSpan.FromTicks(-1);
            Assert.Equal(TimeSpan.FromSeconds(50), range.GetTrimmedDuration(60000));

            // An end past the item (90 s of 60 s) is held to the item's end, again giving 50 s.
            range.End = TimeSpan.FromSeconds(90);
            Assert.Equal(TimeSpan.FromSeconds(50), range.GetTrimmedDuration(60000));

            // A start of 70 s, past the item's end, gives zero rather than a negative duration.
            range.Start = TimeSpan.FromSeconds(70);
            Assert.Equal(TimeSpan.Zero, range.GetTrimmedDuration(60000));
        }

        // The trim view made before a title plays (the player's trim settings are made for the title playing then).
        [Fact]
        public void ATrimViewWithoutATitleKeepsARangeOfItsOwn()
        {
            var trim = new VideoTrimVM(null, TimeSpan.FromSeconds(60));
            trim.RangeEnd = TimeSpan.FromSeconds(40);
            trim.RangeStart = TimeSpan.FromSeconds(10);

            // With no title, the duration comes from the view's own range: 40 - 10 = 30 s.
            Assert.Equal(TimeSpan.FromSeconds(30), trim.RangeDuration);
        }

        [Fact]
        public void APresetResolutionUnpacksWidthAndHeight()
        {
            var profile = new RecodeBaseProfile(true);
            // The PAL preset gives 720x576 whatever the 1920x1080 source is.
            profile.ResolutionID.ID = ResolutionSelection.PAL;

            var size = profile.GetResolutionValues(new Resolution(1920, 1080));

            Assert.Equal(720, size.Horizontal);
            Assert.Equal(576, size.Vertical);
        }

        [Fact]
        public void ACustomResolutionTakesAMissingSideFromTheSource()
        {
            var profile = new RecodeBaseProfile(true);
            profile.ResolutionID.ID = ResolutionSelection.Custom;
            profile.ResolutionX = 1280;
            // A side of zero counts as missing: the width stays 1280 and the height is taken from
            // the source's 1080.
            profile.ResolutionY = 0;

            var size = profile.GetResolutionValues(new Resolution(1920, 1080));

            Assert.Equal(1280, size.Horizontal);
            Assert.Equal(1080, size.Vertical);
        }

        [Fact]
        public void AnAutomaticResolutionIsTheSourceSize()
        {
            var profile = new RecodeBaseProfile(true);
            // Automatic passes the source's 640x360 through unchanged.
            profile.ResolutionID.ID = ResolutionSelection.Automatic;

            var size = profile.GetResolutionValues(new Resolution(640, 360));

            Assert.Equal(640, size.Horizontal);
            Assert.Equal(360, size.Vertical);
        }

        [Fact]
        public void ADiscLabelKeepsUpperCaseLettersDigitsAndUnderscoresUpTo32()
        {
            // Letters are upper-cased and the space and "!" each become "_"; 40 letters are cut to
            // 32; null gives an empty string.
            Assert.Equal("MY_HOLIDAY_2024_", BurnHelper.IsoFromJolietName("My holiday 2024!"));
            Assert.Equal(new string('A', 32), BurnHelper.IsoFromJolietName(new string('a', 40)));
            Assert.Equal(string.Empty, BurnHelper.IsoFromJolietName(null));
        }

        // The encoder of the audio list's WAV profile, whose transcoder profile holds one audio stream, made for a file with
        // two: the second stream's settings are those of a container that supports nothing, and its format the profile's.
        [Fact]
        public void AnAudioStreamPastTheTranscodersStreamsHasNoSupportedSettings()
        {
            // Single also asserts that the manager's profiles hold exactly one named WAV.
            var wav = new RecodeJobManager().AllBaseProfiles.Single(p => p.ProfileName == "WAV");

            // The encoder is made for two audio streams; Audio(1) is the second, the one past the
            // profile's single stream.
            var audio = EncoderFactory.CreateEncoder(wav, 2).Audio(1);

            Assert.False(audio.Bitrate.IsSupported);
            Assert.Equal(wav.Audio.AudioFormatID.ID, audio.Encoding.Value);
        }

        // Under a German interface, a kept subtitle whose user chose the first tag (ENU) is made again as a kept job's
        // subtitles are (MediaContentJobVM's constructor): it keeps ENU, while a subtitle added anew takes the interface's DEU.
        [Fact]
        public void AKeptSubtitleKeepsTheFirstTagWhileANewOneTakesTheInterfacesTag()
        {
            // The UI culture belongs to the thread, so it is restored in finally to keep other
            // tests on this thread unaffected.
            var culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            try
            {
                // The two attributes differ only in their path, their last constructor argument
                // and the tag index, which is set on the kept one alone.
                var kept = new ProfileSubtitleAttributes(0, "kept.srt", 1) { SubtitleTagIndex = 0 };
                var added = new ProfileSubtitleAttributes(0, "", 0);

                Assert.Equal("ENU", new ItemSubtitleViewModel(kept, kept.Path, 25, 0, null, 1).SubtitleTag);
                Assert.Equal("DEU", new ItemSubtitleViewModel(added, "added.srt", 25, 1, null, 1).SubtitleTag);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }
    }

    public class DeviceSelectionTests
    {
        [Fact]
        public void ADeviceIsSelectableOnlyWhileOneOfItsProfilesIsAvailable()
        {
            var manager = new RecodeJobManager();

            // With every profile available, exactly these two devices are selectable, in this
            // order.
            Assert.Equal(new[] { "Video for PC", "Audio for PC" }, DeviceHelper.SelectableDevices(manager).Select(d => d.Name).ToArray());

            foreach (var profile in manager.AllBaseProfiles)
            {
                profile.IsAvailable = false;
            }
            Assert.Empty(DeviceHelper.SelectableDevices(manager));
        }
    }

    public class PathScannerTests : IDisposable
    {
        private readonly string _root = Path.Combine(Path.GetTempPath(), "RecodeScan" + Guid.NewGuid().ToString("N"));

        public PathScannerTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, "dvd", "VIDEO_TS"));
            // The files hold a single character each; only their names and the folders they sit in
            // matter to the scan.
            File.WriteAllText(Path.Combine(_root, "dvd", "VIDEO_TS", "VTS_01_1.VOB"), "v");
            Directory.CreateDirectory(Path.Combine(_root, "bd", "BDMV"));
            File.WriteAllText(Path.Combine(_root, "bd", "BDMV", "index.bdmv"), "b");
            Directory.CreateDirectory(Path.Combine(_root, "files", "sub"));
            File.WriteAllText(Path.Combine(_root, "files", "a.MP4"), "x");
            File.WriteAllText(Path.Combine(_root, "files", "sub", "b.mkv"), "x");
            // c.mp3 is expected only among the audio files and notes.txt in neither list.
            File.WriteAllText(Path.Combine(_root, "files", "c.mp3"), "x");
            File.WriteAllText(Path.Combine(_root, "files", "notes.txt"), "x");
        }

        public void Dispose()
        {
            Directory.Delete(_root, true);
        }

        [Fact]
        public void FilesOfTheTypeAreFoundUnderFoldersInAnyCase()
        {
            var video = ImportPathScanner.Scan(MediaSourceType.VIDEO, new[] { Path.Combine(_root, "files") });
            var audio = ImportPathScanner.Scan(MediaSourceType.AudioFile, new[] { Path.Combine(_root, "files") });

            // The upper-case ".MP4" is still matched, and b.mkv is found in a subfolder.
            Assert.Equal(new[] { "a.MP4", "b.mkv" }, video.Select(Path.GetFileName).ToArray());
            Assert.Equal(new[] { "c.mp3" }, audio.Select(Path.GetFileName).ToArray());
        }

        [Fact]
        public void ADiscIsTheFolderHoldingItsStructureFromAnyPathInsideIt()
        {
            string dvd = Path.Combine(_root, "dvd");
            string bd = Path.Combine(_root, "bd");

            // Three paths inside the DVD, down to a VOB file, collapse to one result: the folder
            // that holds VIDEO_TS.
            Assert.Equal(new[] { dvd }, ImportPathScanner.Scan(MediaSourceType.DvdDisc, new[] { dvd, Path.Combine(dvd, "VIDEO_TS"), Path.Combine(dvd, "VIDEO_TS", "VTS_01_1.VOB") }));
            Assert.Equal(new[] { bd }, ImportPathScanner.Scan(MediaSourceType.BDDisc, new[] { Path.Combine(bd, "BDMV") }));
            // A DVD folder scanned for Blu-ray discs yields nothing.
            Assert.Empty(ImportPathScanner.Scan(MediaSourceType.BDDisc, new[] { dvd }));
        }
    }
}
