/*
 * Plain data holders describing a media file and its video, audio and image streams, with no logic
 * beyond auto-style get/set pairs. Each class fills in one of the stream or file interfaces, so
 * code that reads media details fills these in and hands them on through IVideoStream,
 * IAudioStream, IImageStream or the file interfaces. The classes are internal, so only this
 * assembly can create them. Nothing is validated or copied: a setter stores whatever it is given.
 */
using System.Collections.Generic;

namespace SelleVan.Common
{
    /// <summary>
    /// StreamIndex is stored as given; nothing here checks it against the other streams of the same
    /// file.
    /// </summary>
    class VideoStream : IVideoStream
    {
        private int streamIndex;
        public int StreamIndex { get => streamIndex; set => streamIndex = value; }
        private VMDDuration duration;
        public VMDDuration Duration { get => duration; set => duration = value; }
        private VMDResolution resolution;
        public VMDResolution Resolution { get => resolution; set => resolution = value; }
        private VMDStreamFormat streamFormat;
        public VMDStreamFormat StreamFormat { get => streamFormat; set => streamFormat = value; }
        private VMDFrameRate frameRate;
        public VMDFrameRate FrameRate { get => frameRate; set => frameRate = value; }
        private VMDAspectRatio aspectRatio;
        public VMDAspectRatio AspectRatio { get => aspectRatio; set => aspectRatio = value; }
        private VMDFrameStruct frameStruct;
        public VMDFrameStruct FrameStruct { get => frameStruct; set => frameStruct = value; }
        private VMDBitrate bitRate;
        public VMDBitrate BitRate { get => bitRate; set => bitRate = value; }
    }

    class AudioStream : IAudioStream
    {
        private int streamIndex;
        public int StreamIndex { get => streamIndex; set => streamIndex = value; }
        private VMDDuration duration;
        public VMDDuration Duration { get => duration; set => duration = value; }
        private VMDStreamFormat streamFormat;
        public VMDStreamFormat StreamFormat { get => streamFormat; set => streamFormat = value; }
        private VMDSamplingRate samplingRate;
        public VMDSamplingRate SamplingRate { get => samplingRate; set => samplingRate = value; }
        private VMDAudioChannel audioChannel;
        public VMDAudioChannel AudioChannel { get => audioChannel; set => audioChannel = value; }
        private VMDBitrate bitRate;
        public VMDBitrate BitRate { get => bitRate; set => bitRate = value; }
    }

    class ImageStream : IImageStream
    {
        private int streamIndex;
        public int StreamIndex { get => streamIndex; set => streamIndex = value; }
        private VMDResolution resolution;
        public VMDResolution Resolution { get => resolution; set => resolution = value; }
        private VMDColorDepth colorDepth;
        public VMDColorDepth ColorDepth { get => colorDepth; set => colorDepth = value; }
        private VMDStreamFormat streamFormat;
        public VMDStreamFormat StreamFormat { get => streamFormat; set => streamFormat = value; }
        private VMDOrientation orientation;
        public VMDOrientation Orientation { get => orientation; set => orientation = value; }
    }

    /// <summary>
    /// One object serves as IMediaFile, IAudioFile and ISlideShowFile at once, so each interface
    /// view reads and writes the same backing fields.
    /// </summary>
    class MediaFile : IMediaFile, IAudioFile, ISlideShowFile
    {
        private string filePath;
        public string FilePath { get => filePath; set => filePath = value; }
        private VMDMimeType mimeType;
        public VMDMimeType MimeType { get => mimeType; set => mimeType = value; }

        /// <summary>
        /// Artist, Album and Genre start as null and stay null unless a caller assigns them.
        /// </summary>
        private string artist;
        public string Artist { get => artist; set => artist = value; }
        private string album;
        public string Album { get => album; set => album = value; }

        private string genre;
        public string Genre { get => genre; set => genre = value; }
        /// <summary>
        /// SlideArray keeps the assigned sequence itself, not a copy, so a lazily evaluated
        /// sequence is enumerated each time a reader walks it.
        /// </summary>
        private IEnumerable<SlideshowSegment> slideArray;
        public IEnumerable<SlideshowSegment> SlideArray { get => slideArray; set => slideArray = value; }

        /// <summary>
        /// MediaSteams can mix video, audio and image streams behind IMediaStream; readers must
        /// test each item's type to reach the specific properties.
        /// </summary>
        private IEnumerable<IMediaStream> mediaSteams;
        public IEnumerable<IMediaStream> MediaSteams { get => mediaSteams; set => mediaSteams = value; }
    }
}
