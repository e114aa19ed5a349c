using System;
using System.IO;
using System.Linq;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding;
using Ellemex.Recode.Helper;
using FFMpegCore;
using Xunit;

namespace RecodeCore.Tests
{
    public class RipJobTests
    {
        // The rip job's list and task use WPF types, which Mono lacks, and the licence stand-in
        // refuses its codecs. The rip is run from where its code runs here: the disc imported by the
        // DVD factory as the import task does, then opened again from its path, its title given the
        // profile, its output named and its transcoder run as the rip task does. The disc has no
        // audio: an audio stream's name comes from the string table, which needs WPF.
        [Fact]
        public void ARipJobWritesATitleOfTheDiscFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var disc = Path.Combine(folder, "MOVIE");
            Directory.CreateDirectory(Path.Combine(disc, "VIDEO_TS"));
            try
            {
                // A DVD's title set: one program stream split into two VOB files at a sector.
                var stream = Path.Combine(folder, "title.vob");
                TrimJobTests.Ffmpeg("-f lavfi -i testsrc=duration=4:size=352x288:rate=25 -c:v mpeg2video -f vob \"" + stream + "\"");
                var bytes = File.ReadAllBytes(stream);
                int half = bytes.Length / 2 / 2048 * 2048;
                File.WriteAllBytes(Path.Combine(disc, "VIDEO_TS", "VTS_01_1.VOB"), bytes.Take(half).ToArray());
                File.WriteAllBytes(Path.Combine(disc, "VIDEO_TS", "VTS_01_2.VOB"), bytes.Skip(half).ToArray());

                // The import: the disc and its title.
                var imported = PttDvdMediaSourceFactory.Create(disc, PttDvdMediaSourceType.DvdToFile);
                Assert.Equal("MOVIE", imported.Name);
                var duration = imported.MediaTitles().Single().Duration;
                Assert.InRange(duration, 3800, 4200);

                // The rip task: the disc from the job's path, the title's profile and output name, the run.
                var source = PttDvdMediaSourceFactory.CreateFromVideoDvd(null, PttDvdMediaSourceType.DvdToFile, disc, true);
                var title = source.MediaTitles().Single(t => t.Enabled);
                title.SetProfile(PttProfileFactory.CreateProfile(ContainerFormats.MP4, AudioEncoding.AAC, VideoEncoding.H_264));
                var target = Path.Combine(folder, "MOVIE.mp4");
                OptionsHelper.SetOutputFileName(title.PttConfigurator.GetItemOptions(), target);
                TranscodeHelper.SetTargetFolder(source.Transcoder, folder);
                TrimJobTests.Run(source.Transcoder);

                Assert.InRange(FFProbe.Analyse(target).Duration.TotalMilliseconds, duration - 200, duration + 200);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
