/*
 * Extends AVFile with separate video and audio stream durations, a VideoFormat for frame size, and
 * slideshow data. The copy constructor that Clone uses rebuilds every sub-clip and the inner clip,
 * so each copied range points at the new VideoFile; SlideArray and VideoFormat are assigned
 * straight from the source. SlidePictureFileList resolves SlideArray's picture paths to
 * PictureFile assets through MediaAssetManager each time it is read. GetDataForSave saves a video
 * favorite that covers the inner clip's range, or the whole media length when there is no inner
 * clip.
 */
using System.Collections.ObjectModel;
using SelleVan.Common;

namespace SelleVan.AssetsManager
{
    /// <summary>
    /// A video file of the library; a slideshow video also lists its pictures.
    /// </summary>
    public class VideoFile : AVFile
    {
        private long _videoStreamDuration;
        private long _audioStreamDuration;
        private bool _isSlideShow;

        public VideoFile(string fileName)
            : base(MediaTypes.Video, fileName)
        {
        }

        public VideoFile(VideoFile videoFile)
            : base(videoFile)
        {
            _videoStreamDuration = videoFile._videoStreamDuration;
            _audioStreamDuration = videoFile._audioStreamDuration;
            _isSlideShow = videoFile._isSlideShow;
            SlideArray = videoFile.SlideArray;
            VideoFormat = videoFile.VideoFormat;
            // _subClips and _innerClip come from AVFile. Building each copy with new SubClip(this,
            // ...) makes this file its FileAsset, so Index and favorites refer to the copy and not
            // to the source.
            foreach (SubClip subClip in videoFile._subClips)
            {
                _subClips.Add(new SubClip(this, subClip));
            }
            if (videoFile._innerClip != null)
            {
                _innerClip = new SubClip(this, videoFile._innerClip);
            }
        }

        public VideoFormat VideoFormat { get; internal set; }

        /// <summary>
        /// The frame width of the video (0 while its format is unknown).
        /// </summary>
        public int Width
        {
            get { return VideoFormat != null ? VideoFormat.Width : 0; }
        }

        /// <summary>
        /// The frame height of the video (0 while its format is unknown).
        /// </summary>
        public int Height
        {
            get { return VideoFormat != null ? VideoFormat.Height : 0; }
        }

        public override long VideoStreamDuration
        {
            get { return _videoStreamDuration; }
        }

        public override long AudioStreamDuration
        {
            get { return _audioStreamDuration; }
        }

        /// <summary>
        /// The longer of the two streams.
        /// </summary>
        public override long MediaDuration
        {
            // For example, a video stream of 10000 and an audio stream of 10400 give 10400, so
            // trailing sound counts toward the length.
            get { return System.Math.Max(_videoStreamDuration, _audioStreamDuration); }
        }

        public override bool IsSlideShow
        {
            get { return _isSlideShow; }
        }

        public Collection<SlideshowSegment> SlideArray { get; internal set; }

        /// <summary>
        /// The pictures of a slideshow video (made together with the video).
        /// </summary>
        public System.Collections.Generic.IList<PictureFile> SlidePictureFileList
        {
            get
            {
                System.Collections.Generic.List<PictureFile> pictures = new System.Collections.Generic.List<PictureFile>();
                // The list is built anew on every read, so the result is a snapshot; without a
                // SlideArray it is empty.
                if (SlideArray != null)
                {
                    foreach (SlideshowSegment segment in SlideArray)
                    {
                        // A path whose lookup does not return a PictureFile is skipped, so the
                        // list can be shorter than SlideArray.
                        PictureFile picture = MediaAssetManager.Instant.TryGetMediaAsset(segment.PicturePath) as PictureFile;
                        if (picture != null)
                        {
                            pictures.Add(picture);
                        }
                    }
                }
                return pictures;
            }
        }

        public override object Clone()
        {
            return new VideoFile(this);
        }

        public override FavoriteData GetDataForSave()
        {
            FavoriteData data = base.GetDataForSave();
            data.Type = FavoriteType.Video;
            // With an inner clip the favorite covers the marked range, for example 200 to 900;
            // without one it covers 0 to MediaDuration.
            if (_innerClip != null)
            {
                data.MarkIn = _innerClip.MarkIn;
                data.MarkOut = _innerClip.MarkOut;
            }
            else
            {
                data.MarkIn = 0;
                data.MarkOut = MediaDuration;
            }
            return data;
        }
    }
}
