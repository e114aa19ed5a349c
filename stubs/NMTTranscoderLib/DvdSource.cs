// Stand-in for the NMT transcoder COM library: the items of a video DVD (a folder holding VIDEO_TS)
// as the transcoder reads them. The disc holds one category, its main movies (named after VIDEO_TS),
// and its titles. A title is the VTS_nn_1..9.VOB set of one title set (VTS_nn_0.VOB, the set's menu,
// is left out), as 062's disc-to-device engine stand-in reads it; its size is its files', its length
// runs from the first file's start to the last file's end, and its streams are the first file's,
// all read by ffprobe (through FFMpegCore). Where ffprobe is absent or can't read a title, the
// title has no length and no streams.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FFMpegCore;

namespace NMTTranscoderLib
{
    internal static class DvdSource
    {
        private const string Key = "DvdItem.MetaData.";

        /// <summary>
        /// Makes the DVD at dvdPath the item's children.
        /// </summary>
        public static void Read(NMTranscoderItem root, string dvdPath)
        {
            var movies = new NMTranscoderItem("MainMovies", null);
            foreach (var set in Directory.GetFiles(Path.Combine(dvdPath, "VIDEO_TS"), "VTS_*_*.VOB")
                .Where(f => !Path.GetFileNameWithoutExtension(f).EndsWith("_0", StringComparison.Ordinal))
                .GroupBy(f => Path.GetFileName(f).Substring(0, 6)).OrderBy(g => g.Key, StringComparer.OrdinalIgnoreCase))
            {
                movies.Children.Add(ReadTitle(set.Key, set.OrderBy(f => f, StringComparer.OrdinalIgnoreCase).ToList()));
            }
            long size = movies.Children.Sum(t => (long)t.MetaInformation[Key + "Size"]);
            SetMeta(movies, "MovieCategory", "VIDEO_TS", size, 0);
            root.Children.Clear();
            root.Children.Add(movies);
            SetMeta(root, "Dvd", "DVD", size, 0);
        }

        /// <summary>
        /// The length of a source whose first and last files ffprobe read (the same for one file).
        /// </summary>
        public static TimeSpan Length(IMediaAnalysis first, IMediaAnalysis last)
        {
            return last.Format.StartTime + last.Duration - first.Format.StartTime;
        }

        private static NMTranscoderItem ReadTitle(string name, IList<string> files)
        {
            var title = new NMTranscoderItem(name, files[0]) { SourceFiles = files };
            long duration = 0;
            try
            {
                var first = FFProbe.Analyse(files[0]);
                duration = (long)Length(first, files.Count == 1 ? first : FFProbe.Analyse(files[files.Count - 1])).TotalMilliseconds;
                foreach (var video in first.VideoStreams)
                {
                    var stream = AddStream(title, "StreamVideo", video, duration);
                    stream.MetaInformation[Key + "Video.Width"] = video.Width;
                    stream.MetaInformation[Key + "Video.Height"] = video.Height;
                    stream.MetaInformation[Key + "Video.FrameRate"] = video.AverageFrameRate;
                    stream.MetaInformation[Key + "Video.BitRate"] = video.BitRate;
                    stream.MetaInformation[Key + "Video.Codec"] = video.CodecName;
                    stream.MetaInformation[Key + "Video.Interlaced"] = video.FieldOrder == null || video.FieldOrder == "progressive" ? 0 : 1;
                }
                foreach (var audio in first.AudioStreams)
                {
                    var stream = AddStream(title, "StreamAudio", audio, duration);
                    stream.MetaInformation[Key + "Audio.BitRate"] = audio.BitRate;
                    stream.MetaInformation[Key + "Audio.Channels"] = audio.Channels;
                    stream.MetaInformation[Key + "Audio.SampleRate"] = audio.SampleRateHz;
                    stream.MetaInformation[Key + "Audio.Codec"] = Key + "Audio.Codec." + (audio.CodecName == "pcm_dvd" ? "LPCM" : audio.CodecName == "mp2" ? "MPEG2" : audio.CodecName.ToUpperInvariant());
                    stream.MetaInformation[Key + "Audio.Language"] = audio.Language ?? string.Empty;
                }
                foreach (var subtitle in first.SubtitleStreams)
                {
                    AddStream(title, "StreamSubtitle", subtitle, duration).MetaInformation[Key + "Subtitle.Language"] = subtitle.Language ?? string.Empty;
                }
            }
            catch (Exception)
            {
                // No ffprobe, or the files are not MPEG program streams it reads.
            }
            SetMeta(title, "Title", name, files.Sum(f => new FileInfo(f).Length), duration);
            return title;
        }

        /// <summary>
        /// A stream of the title: its size from its bit rate over the title's length, its index
        /// among the title's streams of its kind.
        /// </summary>
        private static NMTranscoderItem AddStream(NMTranscoderItem title, string type, MediaStream source, long duration)
        {
            var stream = new NMTranscoderItem(title.Id + "." + type + source.Index, null);
            SetMeta(stream, type, source.CodecName, source.BitRate.GetValueOrDefault() * duration / 8000, duration);
            stream.MetaInformation[Key + "Index"] = title.Children.Count(s => (string)s.MetaInformation[Key + "Type"] == Key + "Type." + type);
            title.Children.Add(stream);
            return stream;
        }

        private static void SetMeta(NMTranscoderItem item, string type, string name, long size, long duration)
        {
            item.MetaInformation[Key + "Type"] = Key + "Type." + type;
            item.MetaInformation[Key + "Id"] = item.Id;
            item.MetaInformation[Key + "Name"] = name;
            item.MetaInformation[Key + "Size"] = size;
            item.MetaInformation[Key + "Duration"] = duration;
        }
    }
}
