/*
 * Models an encoding profile: container, video and audio settings, output size and split,
 * resolution, frame rate and target, plus sixteen optional advanced encoder values. Most settings
 * are attribute objects created in the constructor and filled in place. Four scalar settings raise
 * PropertyChanged when they change, but only if notification was enabled at construction. CopyFrom
 * and IsEqualTo walk the same set of settings, and the advanced values go through the shared
 * AdvancedSettings iterator, so copying and comparing stay consistent. Per-codec bitrate limits
 * are kept privately, reach a profile only through CopyFrom with withLimits, and are read through
 * HasBitrateLimitation and GetBitrateLimitation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ellemex.Recode.CommonContracts.Encoding;

namespace Ellemex.Recode.JobManager
{
    /// <summary>
    /// A profile: the output settings of a job (container, video, audio, size, target). A master
    /// profile also holds the values each setting allows and the bitrate limits of its codecs.
    /// </summary>
    public class RecodeBaseProfile : INotifyPropertyChanged
    {
        /// <summary>
        /// Fixed at construction. When false, OnPropertyChanged never raises the event, so profiles
        /// built for internal copying or comparison stay silent.
        /// </summary>
        private readonly bool _enableNotification;
        /// <summary>
        /// The bitrate limits, one pair of integers per video encoding. In this class they are
        /// filled only by CopyFrom with withLimits, and neither written nor read by IsEqualTo.
        /// </summary>
        private readonly Dictionary<VideoEncoding, Tuple<int, int>> _bitrateLimitations = new Dictionary<VideoEncoding, Tuple<int, int>>();
        private SubProfile _subProfile;
        private HardwareAccelerationMode _hardwareAcceleration;
        private bool _hasCustomVideoQuality;
        private double _videoQuality;
        private double _vbrVideoQuality;

        /// <summary>
        /// The constructor creates every attribute object and the audio block, so none of them is
        /// ever null. A new profile is available, not new, has no GUIDs or name, and all scalar
        /// settings are at their type defaults.
        /// </summary>
        public RecodeBaseProfile(bool enableNotification)
        {
            _enableNotification = enableNotification;
            IsAvailable = true;
            ContainerID = new ProfileAttribute<ContainerFormats>();
            VideoFormatID = new ProfileAttribute<VideoEncoding>();
            VideoBitRateModeID = new ProfileAttribute<BitrateMode>();
            OutputSizeTypeID = new ProfileAttribute<OutputSizeTypes>();
            OutputSplitSizeID = new ProfileEnumAttribute<OutputSplitSize>();
            OutputFitToTargetSizeID = new ProfileEnumAttribute<OutputFitToTargetSize>();
            ResolutionID = new ProfileEnumAttribute<Resolution>();
            FrameRateID = new ProfileEnumAttribute<FrameRate>();
            DeinterlaceID = new ProfileAttribute<Deinterlacing>();
            AspectRatioID = new ProfileAttribute<AspectSelection>();
            TargetTypeID = new ProfileAttribute<TargetType>();
            ResizingMethodID = new ProfileAttribute<int>();
            EncodingMethodID = new ProfileAttribute<EncodingPassValues>();
            IsAIUpscalingEnabled = new ProfileAttribute<bool>();
            AIUpscalingModelID = new ProfileAttribute<AIUpscalingModel>();
            MaxKeyframeInterval = new ProfileAttribute<int?>();
            EncodingPrecisionID = new ProfileAttribute<double?>();
            MaxReferenceFrames = new ProfileAttribute<int?>();
            UMotionVectors = new ProfileAttribute<int?>();
            Deblocking = new ProfileAttribute<int?>();
            DeblockingStrength = new ProfileAttribute<int?>();
            FourMotionVectorsPM = new ProfileAttribute<int?>();
            BidirectPrediction = new ProfileAttribute<int?>();
            MaxConsBFrames = new ProfileAttribute<int?>();
            Cabac = new ProfileAttribute<int?>();
            WPrediction = new ProfileAttribute<int?>();
            InterlacedEnc = new ProfileAttribute<int?>();
            QuaterPixelPrecision = new ProfileAttribute<int?>();
            GMotionCompensation = new ProfileAttribute<int?>();
            Transform8x8 = new ProfileAttribute<int?>();
            PictureLevel = new ProfileAttribute<int?>();
            MacroblockLevel = new ProfileAttribute<int?>();
            Audio = new ProfileAudioAttributes();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string GUID { get; set; }

        public string ParentGUID { get; set; }

        public string DeviceGUID { get; set; }

        public string ProfileName { get; set; }

        /// <summary>
        /// The name to show: the profile's name from the string table when it holds one.
        /// </summary>
        public string LocalizedProfileName
        {
            // A null or empty name is returned as is and never looked up. Any other name is used
            // as a string-table key.
            get { return string.IsNullOrEmpty(ProfileName) ? ProfileName : Resources.StringLoader.Load(ProfileName); }
        }

        public bool IsAvailable { get; set; }

        public bool IsNew { get; set; }

        /// <summary>
        /// The submenus the profile is listed under in the profile menu ("A->B"); empty for the top.
        /// </summary>
        public string MenuItemPath { get; set; }

        /// <summary>
        /// Whether the profile suits every device (listed under the universal profiles).
        /// </summary>
        public bool IsUniversal { get; set; }

        public ProfileAttribute<ContainerFormats> ContainerID { get; private set; }

        public ProfileAttribute<VideoEncoding> VideoFormatID { get; private set; }

        /// <summary>
        /// Unlike the notifying properties below, setting SubProfile raises no change event.
        /// </summary>
        public SubProfile SubProfile
        {
            get { return _subProfile; }
            set { _subProfile = value; }
        }

        public HardwareAccelerationMode HardwareAcceleration
        {
            get { return _hardwareAcceleration; }
            // The event is raised only on a real change, so assigning the same value, as CopyFrom
            // often does, notifies nobody.
            set
            {
                if (_hardwareAcceleration != value)
                {
                    _hardwareAcceleration = value;
                    OnPropertyChanged("HardwareAcceleration");
                }
            }
        }

        public ProfileAttribute<BitrateMode> VideoBitRateModeID { get; private set; }

        public ProfileAttribute<OutputSizeTypes> OutputSizeTypeID { get; private set; }

        public ProfileEnumAttribute<OutputSplitSize> OutputSplitSizeID { get; private set; }

        public ProfileEnumAttribute<OutputFitToTargetSize> OutputFitToTargetSizeID { get; private set; }

        /// <summary>
        /// The output resolution; its number is width*10000+height.
        /// </summary>
        public ProfileEnumAttribute<Resolution> ResolutionID { get; private set; }

        /// <summary>
        /// The numbers follow the resolution rule: 1920 x 1080 gives 1920*10000+1080 = 19201080.
        /// ResolutionX and ResolutionY are plain integers kept next to ResolutionID, and they are
        /// copied and compared together with it.
        /// </summary>
        public int ResolutionX { get; set; }

        public int ResolutionY { get; set; }

        /// <summary>
        /// The output frame rate; its number is in 1/1000 fps.
        /// </summary>
        public ProfileEnumAttribute<FrameRate> FrameRateID { get; private set; }

        public ProfileAttribute<Deinterlacing> DeinterlaceID { get; private set; }

        public ProfileAttribute<AspectSelection> AspectRatioID { get; private set; }

        public ProfileAttribute<TargetType> TargetTypeID { get; private set; }

        public ProfileAttribute<int> ResizingMethodID { get; private set; }

        public ProfileAttribute<EncodingPassValues> EncodingMethodID { get; private set; }

        public ProfileAttribute<bool> IsAIUpscalingEnabled { get; private set; }

        public ProfileAttribute<AIUpscalingModel> AIUpscalingModelID { get; private set; }

        public bool HasCustomVideoQuality
        {
            get { return _hasCustomVideoQuality; }
            set
            {
                if (_hasCustomVideoQuality != value)
                {
                    _hasCustomVideoQuality = value;
                    OnPropertyChanged("HasCustomVideoQuality");
                }
            }
        }

        public double VideoQuality
        {
            get { return _videoQuality; }
            // The setter compares doubles exactly, so even a tiny difference counts as a change
            // and raises the event.
            set
            {
                if (_videoQuality != value)
                {
                    _videoQuality = value;
                    OnPropertyChanged("VideoQuality");
                }
            }
        }

        public double VBRVideoQuality
        {
            get { return _vbrVideoQuality; }
            set
            {
                if (_vbrVideoQuality != value)
                {
                    _vbrVideoQuality = value;
                    OnPropertyChanged("VBRVideoQuality");
                }
            }
        }

        // The advanced video encoder settings; unset (null) leaves the encoder's own value.
        public ProfileAttribute<int?> MaxKeyframeInterval { get; private set; }
        /// <summary>
        /// EncodingPrecisionID is a double, so it cannot join the integer pairs of
        /// AdvancedSettings. CopyFrom and IsEqualTo handle it separately.
        /// </summary>
        public ProfileAttribute<double?> EncodingPrecisionID { get; private set; }
        public ProfileAttribute<int?> MaxReferenceFrames { get; private set; }
        public ProfileAttribute<int?> UMotionVectors { get; private set; }
        public ProfileAttribute<int?> Deblocking { get; private set; }
        public ProfileAttribute<int?> DeblockingStrength { get; private set; }
        public ProfileAttribute<int?> FourMotionVectorsPM { get; private set; }
        public ProfileAttribute<int?> BidirectPrediction { get; private set; }
        public ProfileAttribute<int?> MaxConsBFrames { get; private set; }
        public ProfileAttribute<int?> Cabac { get; private set; }
        public ProfileAttribute<int?> WPrediction { get; private set; }
        public ProfileAttribute<int?> InterlacedEnc { get; private set; }
        public ProfileAttribute<int?> QuaterPixelPrecision { get; private set; }
        public ProfileAttribute<int?> GMotionCompensation { get; private set; }
        public ProfileAttribute<int?> Transform8x8 { get; private set; }
        public ProfileAttribute<int?> PictureLevel { get; private set; }
        public ProfileAttribute<int?> MacroblockLevel { get; private set; }

        public ProfileAudioAttributes Audio { get; private set; }

        /// <summary>
        /// Call this before GetBitrateLimitation for an encoding that may have no limits.
        /// </summary>
        public bool HasBitrateLimitation(VideoEncoding encoding)
        {
            return _bitrateLimitations.ContainsKey(encoding);
        }

        /// <summary>
        /// Throws KeyNotFoundException when the encoding has no limits.
        /// </summary>
        public Tuple<int, int> GetBitrateLimitation(VideoEncoding encoding)
        {
            return _bitrateLimitations[encoding];
        }

        /// <summary>
        /// Callers can raise the event for any name, but it is still suppressed when notification
        /// is off.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (_enableNotification && handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Takes the settings of another profile; with <paramref name="withIdentity"/> also its
        /// ids, name and state, with <paramref name="withLimits"/> also its bitrate limits.
        /// </summary>
        public void CopyFrom(RecodeBaseProfile source, bool withIdentity = false, bool withLimits = false)
        {
            // A null source leaves the profile unchanged.
            if (source == null)
            {
                return;
            }
            // Identity is copied only on request, so a plain copy takes the settings but keeps
            // this profile's own GUIDs and menu placement.
            if (withIdentity)
            {
                GUID = source.GUID;
                ParentGUID = source.ParentGUID;
                DeviceGUID = source.DeviceGUID;
                ProfileName = source.ProfileName;
                IsAvailable = source.IsAvailable;
                IsNew = source.IsNew;
                MenuItemPath = source.MenuItemPath;
                IsUniversal = source.IsUniversal;
            }
            if (withLimits)
            {
                // The existing limits are cleared first, so afterwards this profile holds exactly
                // the source's limits and no leftovers.
                _bitrateLimitations.Clear();
                foreach (var limitation in source._bitrateLimitations)
                {
                    _bitrateLimitations.Add(limitation.Key, limitation.Value);
                }
            }
            // Attribute values are copied into this profile's own objects, so later edits to the
            // source do not reach this profile.
            ContainerID.CopyFrom(source.ContainerID);
            VideoFormatID.CopyFrom(source.VideoFormatID);
            SubProfile = source.SubProfile;
            // These go through the notifying setters, so with notification on, each changed value
            // raises its own event during the copy.
            HardwareAcceleration = source.HardwareAcceleration;
            VideoBitRateModeID.CopyFrom(source.VideoBitRateModeID);
            OutputSizeTypeID.CopyFrom(source.OutputSizeTypeID);
            OutputSplitSizeID.CopyFrom(source.OutputSplitSizeID);
            OutputFitToTargetSizeID.CopyFrom(source.OutputFitToTargetSizeID);
            ResolutionID.CopyFrom(source.ResolutionID);
            ResolutionX = source.ResolutionX;
            ResolutionY = source.ResolutionY;
            FrameRateID.CopyFrom(source.FrameRateID);
            DeinterlaceID.CopyFrom(source.DeinterlaceID);
            AspectRatioID.CopyFrom(source.AspectRatioID);
            TargetTypeID.CopyFrom(source.TargetTypeID);
            ResizingMethodID.CopyFrom(source.ResizingMethodID);
            EncodingMethodID.CopyFrom(source.EncodingMethodID);
            IsAIUpscalingEnabled.CopyFrom(source.IsAIUpscalingEnabled);
            AIUpscalingModelID.CopyFrom(source.AIUpscalingModelID);
            HasCustomVideoQuality = source.HasCustomVideoQuality;
            VideoQuality = source.VideoQuality;
            VBRVideoQuality = source.VBRVideoQuality;
            // Each pair holds this profile's attribute first and the source's second, so all
            // sixteen advanced values are copied in one loop.
            foreach (var pair in AdvancedSettings(source))
            {
                pair.Item1.CopyFrom(pair.Item2);
            }
            EncodingPrecisionID.CopyFrom(source.EncodingPrecisionID);
            Audio.CopyFrom(source.Audio);
        }

        /// <summary>
        /// Whether another profile has the same settings (ids and names aside).
        /// </summary>
        public bool IsEqualTo(RecodeBaseProfile other)
        {
            // A null profile is never equal.
            if (other == null)
            {
                return false;
            }
            // The advanced values are checked first, and the first difference ends the comparison.
            foreach (var pair in AdvancedSettings(other))
            {
                if (!pair.Item1.IsEqualTo(pair.Item2))
                {
                    return false;
                }
            }
            // Identity, availability, menu placement and bitrate limits are not compared, so a
            // renamed copy still counts as equal.
            return ContainerID.IsEqualTo(other.ContainerID)
                && VideoFormatID.IsEqualTo(other.VideoFormatID)
                && SubProfile == other.SubProfile
                && HardwareAcceleration == other.HardwareAcceleration
                && VideoBitRateModeID.IsEqualTo(other.VideoBitRateModeID)
                && OutputSizeTypeID.IsEqualTo(other.OutputSizeTypeID)
                && OutputSplitSizeID.IsEqualTo(other.OutputSplitSizeID)
                && OutputFitToTargetSizeID.IsEqualTo(other.OutputFitToTargetSizeID)
                && ResolutionID.IsEqualTo(other.ResolutionID)
                && ResolutionX == other.ResolutionX
                && ResolutionY == other.ResolutionY
                && FrameRateID.IsEqualTo(other.FrameRateID)
                && DeinterlaceID.IsEqualTo(other.DeinterlaceID)
                && AspectRatioID.IsEqualTo(other.AspectRatioID)
                && TargetTypeID.IsEqualTo(other.TargetTypeID)
                && ResizingMethodID.IsEqualTo(other.ResizingMethodID)
                && EncodingMethodID.IsEqualTo(other.EncodingMethodID)
                && IsAIUpscalingEnabled.IsEqualTo(other.IsAIUpscalingEnabled)
                && AIUpscalingModelID.IsEqualTo(other.AIUpscalingModelID)
                && HasCustomVideoQuality == other.HasCustomVideoQuality
                && VideoQuality == other.VideoQuality
                && VBRVideoQuality == other.VBRVideoQuality
                && EncodingPrecisionID.IsEqualTo(other.EncodingPrecisionID)
                && Audio.IsEqualTo(other.Audio);
        }

        /// <summary>
        /// Pairs each advanced integer setting of this profile with the same setting of the other
        /// one. Both CopyFrom and IsEqualTo use it, so a new integer setting added here is copied
        /// and compared without further changes. The pairs are produced lazily, so a comparison
        /// that fails early builds no more of them.
        /// </summary>
        private IEnumerable<Tuple<ProfileAttribute<int?>, ProfileAttribute<int?>>> AdvancedSettings(RecodeBaseProfile other)
        {
            yield return Tuple.Create(MaxKeyframeInterval, other.MaxKeyframeInterval);
            yield return Tuple.Create(MaxReferenceFrames, other.MaxReferenceFrames);
            yield return Tuple.Create(UMotionVectors, other.UMotionVectors);
            yield return Tuple.Create(Deblocking, other.Deblocking);
            yield return Tuple.Create(DeblockingStrength, other.DeblockingStrength);
            yield return Tuple.Create(FourMotionVectorsPM, other.FourMotionVectorsPM);
            yield return Tuple.Create(BidirectPrediction, other.BidirectPrediction);
            yield return Tuple.Create(MaxConsBFrames, other.MaxConsBFrames);
            yield return Tuple.Create(Cabac, other.Cabac);
            yield return Tuple.Create(WPrediction, other.WPrediction);
            yield return Tuple.Create(InterlacedEnc, other.InterlacedEnc);
            yield return Tuple.Create(QuaterPixelPrecision, other.QuaterPixelPrecision);
            yield return Tuple.Create(GMotionCompensation, other.GMotionCompensation);
            yield return Tuple.Create(Transform8x8, other.Transform8x8);
            yield return Tuple.Create(PictureLevel, other.PictureLevel);
            yield return Tuple.Create(MacroblockLevel, other.MacroblockLevel);
        }
    }
}
