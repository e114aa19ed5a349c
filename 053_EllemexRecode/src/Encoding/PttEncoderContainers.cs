using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding.PTT;
using Ellemex.Recode.JobManager;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// Encoder container that is intended to work with media files <br />
    /// It takes the media title count, the global media title properties and individual properties into account
    /// Model for all media file based encoder containers.
    /// </summary>
    public class PttFileEncoderContainer : EncoderContainer 
    {
        private RecodeBaseProfile _baseProfile;

        private Dictionary<string, IEncoder> _encodersMap = new Dictionary<string, IEncoder>();

        private IMediaSource _mediaSource;

        /// <summary>
        /// Number of media titles that this instance gets initialized for
        /// </summary>
        private int _titlesCount;
        

        /// <summary>
        /// Create an encoder container for the given base profile and MediaSource
        /// </summary>
        /// <param name="mediaSource"></param>
		public PttFileEncoderContainer(RecodeBaseProfile baseProfile, IMediaSource mediaSource)
            : base(baseProfile)
        {
            _baseProfile = baseProfile;
            _mediaSource = mediaSource;
            // A source with exactly one title always resolves to Default in the indexer, so no
            // per-title encoders are ever created for it.
            _titlesCount = mediaSource.MediaTitles(false).Count();

            // Counts only audio streams whose format is neither Undefined nor Default, and takes
            // the largest count over all titles so the shared encoder has enough audio slots. Max
            // throws on a source with no titles.
            int maxAudioStreamCount = mediaSource.MediaTitles(false).Select(a => a.Descendants().Count(o => o is IAudioStream && ((IAudioStream)o).Format != AudioEncoding.Undefined && ((IAudioStream)o).Format != AudioEncoding.Default)).Max();

            // The shared encoder is sized for the title with the most audio streams, e.g. titles
            // with 2 and 3 usable streams give an encoder with 3.
            Default = EncoderFactory.CreateEncoder(baseProfile, maxAudioStreamCount);                             
        }
        
        /// <summary>
        /// Access an IEncoder provided to customize the encoding settings specific to this media title
        /// </summary>
        /// <param name="mediaItem">Media title</param>
        public override IEncoder this [IItem mediaItem] 
        {
            get 
            {
                if (mediaItem == null) { return null; }
                // With a single title the shared encoder is returned without building the
                // per-title audio list or assigning a profile to the item.
                if (_titlesCount == 1) { return Default; }

                IEncoder encoder;
                // Encoders are cached by UniqueId, so two items with the same id share one
                // encoder. Titles that use Default are never cached and are re-checked on every
                // access.
                if (!_encodersMap.TryGetValue(mediaItem.UniqueId, out encoder))
                {
                    // STM 2183: Support PerTitle Encoders with different Audiostream Settings
                    var audioItems = mediaItem.Descendants().Where(a => a is IAudioStreamWithProfile).Select(a => a as IAudioStreamWithProfile).ToArray();

                    if (IsSeparateEncoderInstanceNeeded(mediaItem, audioItems))
                    {
                        // The separate encoder is sized to this title's own audio stream count,
                        // not the source-wide maximum.
                        encoder = EncoderFactory.CreateEncoder(_baseProfile, audioItems.Length);
                        // The encoder is cached before its properties are set, so a later lookup
                        // finds it even if setting properties fails part way.
                        _encodersMap[mediaItem.UniqueId] = encoder;                        
                        // The title's own stream settings are applied only to the separate
                        // encoder; Default keeps the base profile settings.
                        EncoderFactory.SetEncoderProperties(encoder, _baseProfile, mediaItem as IStreamContainer, false);
                        (mediaItem as PttItem).SetProfile((encoder as PttEncoder).Profile);                        
                        // The item is given the chosen encoder's profile on both paths, so its
                        // settings follow the encoder that will be used. The casts assume a
                        // PttItem and a PttEncoder.
                        return encoder;
                    }
                    else
                    {
                        (mediaItem as PttItem).SetProfile((Default as PttEncoder).Profile);
                        return Default;
                    }
                }
                return encoder;
            }
        }

        private bool IsSeparateEncoderInstanceNeeded(IItem item, IAudioStreamWithProfile[] audioStreams)
        {
            if (item == null) { return false; }

            // Only the first video stream under the item is compared with the default encoder.
            IVideoStream vidStream = item.Descendants().FirstOrDefault(o => o is IVideoStream) as IVideoStream;
                       
            if (vidStream != null && Default != null && _baseProfile != null)
            {
                // Resolution and frame rate force a separate encoder only when the profile marks
                // them Custom; for fixed values the default applies to every title.
                if (_baseProfile.ResolutionID.ID == CommonContracts.Encoding.Resolution.Custom)
                {
                    if (vidStream.VideoResolution.Horizontal != Default.Video.Width.Value || vidStream.VideoResolution.Vertical != Default.Video.Height.Value)
                    { return true; }
                }
                if (_baseProfile.FrameRateID.ID == FrameRate.Custom)
                {
                    if (vidStream.FrameRate != Default.Video.Framerate.Value)
                    { return true; }
                }
            }

            foreach (var stream in audioStreams)
            {
                // One audio stream whose attributes differ from the profile audio settings is
                // enough to need a separate encoder.
                if (!stream.AudioAttributes.IsEqualTo(_baseProfile.Audio)) { return true; }
            }

            IMediaItem mediaItem = item as IMediaItem;
            if (mediaItem != null)
            {
                if (_baseProfile.VideoFormatID.ID != CommonContracts.Encoding.VideoEncoding.Undefined)
                {
                    // A non-empty crop needs its own encoder only when the default encoder allows
                    // square pixels only, and only when the profile video format is not Undefined.
                    if (mediaItem.Crop != null && !mediaItem.Crop.IsEmpty && Default.Video.SquarePixelsOnly.Value)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override void InitEncoderForItem(IItem item)
        {
            if (item == null) { return; }

            // Only encode media titles (as opposed to stream container input sources like JPEG bitmaps
            if (item is IStreamContainer && !(item is IDvdMenu))
            {
                // Reading the indexer creates and caches a per-title encoder when one is needed;
                // the result itself is not used.
                IEncoder encoder = this[item];
                return;
            }
            
            // If an IMultiAngleTitle is being encoded, make sure all angles are encoded with the same settings, even if 
            // there are no explicit properties per angle set. Create encoder objects for them, so that they get the
            // global settings enforced from the main item instance
            if (item is IMultiAngleTitle)
            {
                // Touching each angle through the indexer gives every stream-container angle an
                // encoder or the default profile, so all angles are set up under the same rules.
                foreach (var angle in item.ImmediateChildren())
                {
                    if (angle is IStreamContainer == false) { continue; }
                    IEncoder angleEncoder = this[angle];
                }
            }
        }

        /// <summary>
        /// Returns an enumerable of all managed <code>IEncoder</code> instances.
        /// </summary>
        public override IEnumerable<IEncoder> Encoders
        {
            get
            {
                foreach (var e in _encodersMap.Values)
                {
                    yield return e;
                }

                // The default encoder comes last, so the base Default getter returns a per-title
                // encoder whenever at least one exists.
                if (_default != null)
                {
                    yield return _default;
                }
            }
        }

        public override string DumpSettings()
        {
            string strOut = string.Empty;

            if (Default != null)
            {
                // Default is listed first, followed by one block for each cached title keyed by
                // its UniqueId.
                strOut = strOut + "Default Encoder" + "\n" + Default.DumpSettings(true) + "\n\n";
            }

            foreach (var pair in _encodersMap)
            {
                strOut += String.Format("Media Title {0}\n{1}\n\n", pair.Key, pair.Value.DumpSettings(true));
            }

            return strOut;
        }
    }

    /// <summary>
    /// Encoder container that is intended to be used for DVD image (.iso folder source) processing <br />
    /// It only uses an instance of IEncoder that can be accessed by the Default property
    /// </summary>
    public class PttDvdEncoderContainer : EncoderContainer 
    {        
        /// <summary>
        /// Create an encoder set for PTT DVD transcoding for the given base profile
        /// </summary>
        /// <param name="baseProfile"></param>
        public PttDvdEncoderContainer(RecodeBaseProfile baseProfile):base(baseProfile) 
        {
            // DVD jobs use one encoder for all titles, sized for a single audio stream.
            Default = EncoderFactory.CreateEncoder(baseProfile, 1);
        }

        /// <summary>
        /// Access an encoder provided to customize the encoding settings specific to this media title
        /// </summary>
        /// <param name="mediaItem">Media title</param> 
        public override IEncoder this[IItem mediaItem] { get { return _default; } }

        /// <summary>
        /// Returns an enumerable of all managed <code>IEncoder</code> instances.
        /// </summary>
        public override IEnumerable<IEncoder> Encoders
        {
            get
            {
                yield return _default;
            }
        }

        public override string DumpSettings()
        {
            if (Default == null) { return string.Empty; }

            return Default.DumpSettings(true);
        }
    }
}
