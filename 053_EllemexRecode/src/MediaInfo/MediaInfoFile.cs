/*
 * Gathers display information about one imported media file. Audio values are the largest found
 * across the main title's audio streams, and video values come from its first video stream. The
 * container format comes from the file's metadata, or from its extension when the metadata names
 * none. The name, folder, size and last-write time come from the file system. The constructor does
 * all the work and then calls GetPropertyValues last, once every property it sets has its value.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Resolution = Ellemex.Recode.CommonContracts.Resolution;
using Ellemex.Recode.Encoding;

namespace Ellemex.Recode.MediaInfo
{
    /// <summary>
    /// Information about an imported media file: its main title's first video stream and the
    /// largest values of its audio streams, its container format and the file itself.
    /// </summary>
    public class MediaInfoFile : MediaInfo, IVideoMediaInfo
    {
        public MediaInfoFile(PttFileMediaSource mediaSource)
            : base(mediaSource)
        {
            // A source with no main title has no stream values here, but its format and file
            // details are still filled in.
            IStreamContainer title = mediaSource.MainTitle;
            if (title != null)
            {
                // Each audio value is the largest over all streams, and the largest values may
                // come from different streams. For example, streams with 2 channels at 48000 Hz
                // and 6 channels at 44100 Hz give 6 channels and 48000 Hz.
                foreach (IAudioStream audioStream in title.AudioStreams)
                {
                    AudioChannels = Math.Max(AudioChannels, audioStream.Channels);
                    AudioSampleRate = Math.Max(AudioSampleRate, audioStream.SampleRate);
                    AudioBitRate = Math.Max(AudioBitRate, audioStream.BitRate);
                    // Once set, the codec is not replaced by later streams.
                    if (AudioCodec == null)
                        AudioCodec = audioStream.Format.ToString();
                }

                // Only the first video stream is read, and any others are ignored.
                IVideoStream videoStream = title.VideoStreams.FirstOrDefault();
                if (videoStream != null)
                {
                    Resolution = videoStream.VideoResolution;
                    FrameRate = videoStream.FrameRate;
                    AspectRatio = videoStream.AspectRatio;
                    VideoCodec = videoStream.Codec;
                    ScanType = videoStream.ScanType;
                    VideoBitRate = videoStream.BitRate;
                }
            }
            // Resolution is never null after construction. With no video stream, it becomes 0 x 0.
            if (Resolution == null)
                Resolution = new Resolution(0, 0);

            // When metadata was never retrieved, the format counts as missing and the extension is
            // used.
            string format = mediaSource.RetrievedMetaData == null ? null
                : mediaSource.RetrievedMetaData.GeneralMetadata.GetString(PropertyKeyFactory.Create(PredefinedPropertyKey.ContainerFormat));
            // For example, "clip.mp4" gives "MP4". A file with no extension gives an empty format.
            FileFormat = string.IsNullOrEmpty(format)
                ? Path.GetExtension(mediaSource.SourcePath).TrimStart('.').ToUpperInvariant()
                : format;

            FileName = Path.GetFileName(mediaSource.SourcePath);
            FolderPath = Path.GetDirectoryName(mediaSource.SourcePath);
            // For a missing file, FileSize and LastModified keep their default values and no
            // exception is raised.
            var fileInfo = new FileInfo(mediaSource.SourcePath);
            if (fileInfo.Exists)
            {
                FileSize = fileInfo.Length;
                LastModified = fileInfo.LastWriteTime;
            }
            GetPropertyValues();
        }

        /// <summary>
        /// The file's container format (its extension when the metadata names none), e.g. "MP4".
        /// </summary>
        public string FileFormat { get; private set; }

        public double AspectRatio { get; private set; }

        public Resolution Resolution { get; private set; }

        public double FrameRate { get; private set; }

        public string VideoCodec { get; private set; }

        public BitmapImage Thumbnail { get; set; }

        public VideoScanType ScanType { get; private set; }

        public BitrateMode VideoBitRateMode { get; private set; }

        public int VideoBitRate { get; private set; }

        public int VideoMaxBitRate { get; private set; }
    }
}
