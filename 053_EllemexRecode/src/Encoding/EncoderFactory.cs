/*
 * Translates a recode profile into settings on encoder objects. CreateEncoder builds either a DVD
 * or a file encoder. SetEncoderProperties is the main pass over an encoder: target size, video
 * format, framerate, resolution, bitrate, aspect, pass, deinterlacing, scaling, optional
 * codec-specific parameters, and then each enabled audio stream through SetProfileAudioAttributes.
 * Values go through SetValueIfSupported, so the encoder keeps its current value when it rejects
 * one, and most steps sit in their own empty catch so one failing property does not stop the rest.
 * Where the encoder refuses a profile value, some steps write the encoder's choice back into the
 * profile and raise OnPropertyChanged so the profile matches what will be encoded.
 * SetFitToTargetBitrate is a separate step that probes size estimates across all encoders of a
 * container to pick one bitrate.
 */
using System;
using System.Linq;

using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using Ellemex.Recode.CommonContracts;
using Ellemex.Recode.CommonContracts.Encoding;
using Ellemex.Recode.Encoding.PTT;
using Ellemex.Recode.Helper;
using Ellemex.Recode.JobManager;

using NMTTranscoderLib;

namespace Ellemex.Recode.Encoding
{
    /// <summary>
    /// Providing static methods for encoding supported
    /// </summary>
    public static class EncoderFactory
    {
        /// <summary>
        /// Sets a supported value. If the supplied value is not supported, the encoder is not changed.
        /// </summary>
        /// <param name="encoderProperty">The encoder property.</param>
        /// <param name="attribute">The attribute.</param>
        /// <returns>true if the ID could be set</returns>
        public static bool SetAttributeIfSupported(this IEncoderProperty<Int32> encoderProperty, ProfileAttribute<Int32?> attribute)
        {
            // Only a present ID is forwarded. A null ID returns false and leaves the property
            // untouched, even if the encoder would accept a value.
            if (attribute.ID.HasValue)
            {
                // The result of SetValueIfSupported is passed through, so false also means the
                // encoder rejected the ID.
                return encoderProperty.SetValueIfSupported(attribute.ID.Value);
            }

            return false;
        }

        /// <summary>
        /// Sets a supported value. If the supplied value is not supported, the encoder is not changed.
        /// </summary>
        /// <param name="encoderProperty">The encoder property.</param>
        /// <param name="attribute">The attribute.</param>
        /// <returns>true if the ID could be set</returns>
        public static bool SetAttributeIfSupported(this IEncoderProperty<double> encoderProperty, ProfileAttribute<Double?> attribute)
        {
            // Same rule as the Int32 overload: a null ID yields false without touching the
            // property.
            if (attribute.ID.HasValue)
            {
                return encoderProperty.SetValueIfSupported(attribute.ID.Value);
            }

            return false;
        }

        /// <summary>
        /// Shared by every CreateEncoder call, so encoders are constructed one at a time even when
        /// several threads request them.
        /// </summary>
        private static Object _createEncoderLocker = new Object();

        /// <summary>
        /// creates the encoder for the profile
        /// </summary>
        /// <param name="baseProfile"></param>
        /// <param name="audioStreamCount"></param>
        /// <returns></returns>
        public static IEncoder CreateEncoder(RecodeBaseProfile baseProfile, int audioStreamCount = 1)
        {
            lock (_createEncoderLocker)
            {
                PttEncoder encoder = null;
                // Only the DVD standard format chooses the DVD encoder. Every other format,
                // including None, gets a file encoder, and only that encoder receives
                // audioStreamCount.
                if (baseProfile.VideoFormatID.ID == VideoEncoding.EncodingDVDStandard)
                {
                    encoder = new PttDvdEncoder(baseProfile);
                }
                else
                {
                    encoder = new PttFileEncoder(baseProfile, audioStreamCount);
                }

                // Both branches construct an encoder, so the outcome depends on Profile. An
                // encoder whose Profile is null is discarded and null is returned, and callers
                // must handle that.
                if (encoder != null && encoder.Profile != null)
                {
                    return encoder;
                }
                return null;
            }
        }

        /// <summary>
        /// Tries the profile's audio format on the encoder, and on refusal adopts the encoder's
        /// current encoding into the profile. It then sets the passthrough flag from the format
        /// that results.
        /// </summary>
        private static void SetAudioEncoding(this IAudioEncoder audioEncoder, ProfileAudioAttributes audioAttributes, IAudioStream audioStream)
        {
            try
            {
                var encoding = audioEncoder.Encoding;
                if (!encoding.SetValueIfSupported(audioAttributes.AudioFormatID.ID))
                {
                    // Write-back keeps the profile honest. For example, if the encoder refuses the
                    // requested format and stays on its current one, the profile now shows that
                    // current format and listeners are notified.
                    audioAttributes.AudioFormatID.ID = encoding.Value;
                    audioAttributes.OnPropertyChanged(nameof(ProfileAudioAttributes.AudioFormatID));
                }
            }
            catch (Exception)
            {
            }
            // Read after the possible write-back above, so when the requested passthrough format
            // was refused, the flag follows the encoder's fallback format instead.
            var IsPassthroughAudioEncoding = ProfileExtensions.PassThroughFormats.Contains(audioAttributes.AudioFormatID.ID);
            // Kept in a separate try so that an exception while setting the encoding still lets
            // the passthrough flag be set.
            try
            {
                audioEncoder.Passthrough.SetValueIfSupported(IsPassthroughAudioEncoding);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Chooses the channel layout in three stages: the profile value, then limits from the
        /// source stream, then the nearest value the encoder supports. It writes a changed concrete
        /// layout back to the profile.
        /// </summary>
        private static void SetAudioChannels(this IAudioEncoder audioEncoder, RecodeBaseProfile masterProfile, ProfileAudioAttributes audioAttributes, IAudioStream audioStream)
        {
            #region Set Channels
            try
            {
                // Working copy that starts at the profile value and is narrowed below. The profile
                // itself changes only in the write-back at the end.
                var AudioChannel = audioAttributes.AudioChannelID.ID;
                if (audioStream != null)
                {
                    // Default means "follow the source". The source channel count is clamped into
                    // the master profile's allowed range and mapped to a layout. Counts other than
                    // 1, 2, 6 or 8 leave Default in place.
                    if (AudioChannel == AudioChannel.Default)
                    {
                        // if this state exists, there is a bug in the attribute handling
                        var FullRange = masterProfile.Audio.AudioChannelID.GetValueWithinAllowedRange(audioStream.Channels);
                        if (FullRange == 1)
                        {
                            AudioChannel = AudioChannel.AudioChannelMono;
                        }
                        else if (FullRange == 2)
                        {
                            AudioChannel = AudioChannel.AudioChannelStereo;
                        }
                        else if (FullRange == 6)
                        {
                            AudioChannel = AudioChannel.AudioChannels5p1;
                        }
                        else if (FullRange == 8)
                        {
                            AudioChannel = AudioChannel.AudioChannels7p1;
                        }

                    }

                    // Compares the source channel count with the numeric value of the chosen
                    // layout. When the source has fewer channels, the layout is lowered to fit a
                    // 6-, 2- or 1-channel source. A source with any other count keeps the chosen
                    // layout.
                    if (audioStream.Channels < (int)AudioChannel)
                    {
                        if (audioStream.Channels == 6)
                        {
                            AudioChannel = AudioChannel.AudioChannels5p1;
                        }
                        if (audioStream.Channels == 2)
                        {
                            AudioChannel = AudioChannel.AudioChannelStereo;
                        }
                        else if (audioStream.Channels == 1)
                        {
                            AudioChannel = AudioChannel.AudioChannelMono;
                        }
                    }
                }

                var mychannels = audioEncoder.Channels;
                // The fallback search runs only when the encoder refuses the layout and exposes a
                // list or range of supported values. Properties with any other restriction are
                // left as they are.
                if (!mychannels.SetValueIfSupported(AudioChannel) && (mychannels.Restriction == PropertyRestriction.SupportedValues || mychannels.Restriction == PropertyRestriction.Range))
                {
                    // Initial candidate, used as the lower neighbour when the first supported
                    // value is already above the target.
                    AudioChannel newval = AudioChannel.AudioChannelMono;
                    // prefer lower value, but user expects at least configure value -> first upper value
                    foreach (AudioChannel newaudioChannelValue in mychannels.SupportedValues)
                    {
                        if (newaudioChannelValue > AudioChannel)
                        {
                            // prefer lower value, but user expects at least configure value
                            newval = ((newaudioChannelValue - AudioChannel) > (AudioChannel - newval)) ? newval : newaudioChannelValue;
                            break;
                        }
                        else
                        {
                            newval = newaudioChannelValue;
                        }
                    }
                    // The result is ignored. If even this value is refused, the encoder keeps
                    // whatever it had.
                    mychannels.SetValueIfSupported(newval);
                }


                // update profile accordingly
                if (audioAttributes.AudioChannelID.ID != AudioChannel.Default && AudioChannel != audioAttributes.AudioChannelID.ID)
                {
                    audioAttributes.AudioChannelID.ID = AudioChannel;
                    audioAttributes.OnPropertyChanged(nameof(ProfileAudioAttributes.AudioChannelID));
                }
            }
            catch (Exception)
            {
            }
            #endregion
        }

        /// <summary>
        /// Sets the profile audio attributes.
        /// </summary>
        /// <param name="audioEncoder">The audio encoder.</param>
        /// <param name="masterProfile">The master profile.</param>
        /// <param name="audioAttributes">The audio attributes.</param>
        /// <param name="audioStream">The audio stream.</param>
        public static void SetProfileAudioAttributes(this IAudioEncoder audioEncoder, RecodeBaseProfile masterProfile, ProfileAudioAttributes audioAttributes, IAudioStream audioStream)
        {
            // Passthrough validation runs ahead of format selection, and the remaining steps
            // follow in a fixed order.
            audioEncoder.ValidateAudioPassthroughCodec(masterProfile, audioAttributes, audioStream);
            audioEncoder.SetAudioEncoding(audioAttributes, audioStream);
            // The profile stores the amp factor in thousandths, so 1500 becomes 1.5. Unlike the
            // neighbouring steps, this call has no try block of its own.
            audioEncoder.AmpFactor.SetValueIfSupported(audioAttributes.AmpFactor / 1000d);

            try
            {
                audioEncoder.BitrateMode.SetValueIfSupported(audioAttributes.AudioBitRateModeID.ID);
            }
            catch (Exception)
            {
            }

            // Channels must be settled before the bitrate step, because that step reads
            // audioEncoder.Channels.Value.
            audioEncoder.SetAudioChannels(masterProfile, audioAttributes, audioStream);

            try
            {
                var SampleRate = audioAttributes.AudioSamplingRateID.ID;
                // Default takes the source stream's rate when a stream is given. Otherwise the
                // integer value of the profile's sampling-rate enum is used, and the helper then
                // matches it to a supported rate.
                var Value = (SampleRate == AudioSamplingRate.Default && audioStream != null) ? audioStream.SampleRate : (int)SampleRate;
                NumericPropertiesHelper.SetBestMatchingSupportedValue(audioEncoder.SampleRate, Value);
            }
            catch (Exception)
            {
            }


            try
            {
                // default setzen: 128000 (korrigieren, falls neue Bitrate)

                AudioBitRate ChannelBitrate = AudioBitRate.AudioBitRate128kBits;

                // The fallback bitrate follows the layout the encoder actually accepted: 128
                // kbit/s as a baseline, 256 for 5.1 and 320 for 7.1. Those values are only used
                // when the source bitrate is not positive.
                if (audioEncoder.Channels.IsSupported)
                {
                    if (audioEncoder.Channels.Value == AudioChannel.AudioChannels5p1)
                        ChannelBitrate = AudioBitRate.AudioBitRate256kBits;
                    else if (audioEncoder.Channels.Value == AudioChannel.AudioChannels7p1)
                        ChannelBitrate = AudioBitRate.AudioBitRate320kBits;
                }

                var AudioBitrate = audioAttributes.AudioBitRateID.ID;
                // For Default, a positive source bitrate is preferred and otherwise the
                // channel-based fallback is used, then clamped into the master profile's allowed
                // bitrate range. An explicit choice uses the enum's integer value.
                var Value = (AudioBitrate == AudioBitRate.Default) ? masterProfile.Audio.AudioBitRateID.GetValueWithinAllowedRange(
                                                                                           (audioStream.BitRate > 0) ? audioStream.BitRate : (int)ChannelBitrate)
                            : (int)AudioBitrate;

                NumericPropertiesHelper.SetBestMatchingSupportedValue(audioEncoder.Bitrate, Value);
            }
            catch (Exception)
            {
            }


            try
            {
                // Quality is stored in thousandths in the profile, so 750 becomes 0.75.
                audioEncoder.Quality.SetValueIfSupported(audioAttributes.AudioQuality / 1000d);
            }
            catch (Exception)
            {
            }
            try
            {
                // Compression level uses the same thousandths scaling as quality.
                audioEncoder.Compression.SetValueIfSupported(audioAttributes.CompressionLevel / 1000d);
            }
            catch (Exception)
            {
            }

            // Sixteen bits is used when BitsPerSample is null or not positive. For example, null
            // gives 16, 0 gives 16 and 24 gives 24.
            int dOut = 16;
            if (audioAttributes.BitsPerSample.ID.HasValue)
            {
                if (audioAttributes.BitsPerSample.ID.Value > 0)
                {
                    dOut = audioAttributes.BitsPerSample.ID.Value;
                }
            }

            try
            {
                NumericPropertiesHelper.SetBestMatchingSupportedValue(audioEncoder.BitsPerSample, dOut);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the encoding pass for the one pass encoder
        /// </summary>
        /// <param name="encoder">The encoder.</param>
        /// <param name="value">The value.</param>
        public static void SetEncodingPass(this IEncoder encoder, EncodingPassValues value)
        {
            try
            {
                // A refused pass value is silently ignored and exceptions are swallowed, so the
                // encoder keeps its own pass setting.
                encoder.Video.EncodingPass.SetValueIfSupported(value);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Chooses the video format
        /// </summary>
        /// <param name="encoder">The encoder.</param>
        /// <param name="profile">The profile.</param>
        public static void SetVideoFormat(this IEncoder encoder, RecodeBaseProfile profile)
        {
            try
            {
                var encoding = encoder.Video.Encoding;
                // Snapshot of the supported formats, used both for the membership test and for the
                // fallback choice.
                var encodingValues = encoding.SupportedValues.ToArray();
                // The profile format is corrected when it is missing from the list or refused by
                // the encoder. With an empty list, neither the profile nor the encoder is changed.
                if (!encodingValues.Contains(profile.VideoFormatID.ID) || !encoding.SetValueIfSupported(profile.VideoFormatID.ID))
                {
                    if (encodingValues.Length > 0)
                    {
                        // Prefers the encoder's current format if it is listed, else the first
                        // supported one. For example, a profile asking for an unlisted format on
                        // an encoder already set to a listed one keeps that listed format.
                        profile.VideoFormatID.ID = encodingValues.Contains(encoding.Value) ? encoding.Value : encodingValues[0];
                        profile.OnPropertyChanged(nameof(RecodeBaseProfile.VideoFormatID));
                        encoding.SetValueIfSupported(profile.VideoFormatID.ID);
                    }
                }

                // Runs after the format is final so the sub-profile matches it. A still-picture
                // HEVC sub-profile becomes Main, and each family's default-setting sub-profile is
                // swapped for the other family's. At most one branch applies.
                if (profile.VideoFormatID.ID == VideoEncoding.EncodingHEVC && profile.SubProfile == SubProfile.HEVCSubProfileMainStillPicture)
                {
                    // neutralize HEVC SubProfile, if it was still Main Still Picture 
                    profile.SubProfile = SubProfile.HEVCSubProfileMain;
                    profile.OnPropertyChanged(nameof(RecodeBaseProfile.SubProfile));
                }
                else if (profile.VideoFormatID.ID == VideoEncoding.Encoding_Xpress_Pro &&
                         profile.SubProfile == SubProfile.ZentevikBluRayXpressProSubProfileHD)
                {
                    // make sure we use a sensible default for Zentevik Blu-ray encoding (high)
                    profile.SubProfile = SubProfile.ZentevikBluRayXpressProSubProfileHDHigh;
                    profile.OnPropertyChanged(nameof(RecodeBaseProfile.SubProfile));
                }
                else if (profile.VideoFormatID.ID == VideoEncoding.EncodingHEVC &&
                         profile.SubProfile == SubProfile.ZentevikBluRayXpressProSubProfileDefaultSetting)
                {
                    // make sure we use the HEVC default setting
                    profile.SubProfile = SubProfile.HEVCSubProfileDefaultSetting;
                    profile.OnPropertyChanged(nameof(RecodeBaseProfile.SubProfile));
                }
                else if (profile.VideoFormatID.ID == VideoEncoding.Encoding_Xpress_Pro &&
                         profile.SubProfile == SubProfile.HEVCSubProfileDefaultSetting)
                {
                    // make sure we use the Zentevik Blu-ray default setting
                    profile.SubProfile = SubProfile.ZentevikBluRayXpressProSubProfileDefaultSetting;
                    profile.OnPropertyChanged(nameof(RecodeBaseProfile.SubProfile));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the video bitrate.
        /// </summary>
        /// <param name="encoder">The encoder.</param>
        /// <param name="profile">The profile.</param>
        public static void SetVideoBitrate(this IEncoder encoder, RecodeBaseProfile profile)
        {
            try
            {
                // Constant-style modes derive a bitrate. VBR instead sets a quality factor and
                // never touches the bitrate.
                if (profile.VideoBitRateModeID.ID != BitrateMode.VBR)
                {
                    int targetBitRate = 0;
                    // Auto converts the profile's video quality using the master profile's size
                    // type. Without a master profile, the good-size preset and a null profile are
                    // used.
                    if (profile.OutputSizeTypeID.ID == OutputSizeTypes.SizeAuto)
                    {
                        var masterProfile = RecodeJobManager.GetMasterProfile(profile);
                        if (masterProfile != null)
                        {
                            targetBitRate = EncoderQualityExtensions.QualityValueToBitrate(encoder, profile.VideoQuality, masterProfile.OutputSizeTypeID.ID, profile);
                        }
                        else
                        {
                            targetBitRate = EncoderQualityExtensions.QualityValueToBitrate(encoder, profile.VideoQuality, OutputSizeTypes.SizeGoodSize, null);
                        }
                    }
                    else if (profile.OutputSizeTypeID.ID != OutputSizeTypes.SizeFitToTargetSize)
                    {
                        // Fixed size presets take a quality factor for the format and preset.
                        // Fit-to-target skips both branches, so targetBitRate stays 0 and no
                        // bitrate is set here; that case relies on the target size set in
                        // SetEncoderProperties.
                        var QualityFactor = EncoderQuality.GetQualityFactorForQualityPreset(profile.VideoFormatID.ID, profile.OutputSizeTypeID.ID);
                        targetBitRate = EncoderQualityExtensions.QualityFactorToBitrate(encoder, QualityFactor);
                    }

                    if (targetBitRate != 0)
                    {
                        var masterProfile = RecodeJobManager.GetMasterProfile(profile);
                        var encodingFormat = profile.VideoFormatID.ID;
                        // Clamps to the codec limits from the master profile. For example, limits
                        // (2000, 8000) turn 9500 into 8000 and 1500 into 2000.
                        if (masterProfile != null && masterProfile.HasBitrateLimitation(encodingFormat))
                        {
                            // Apply codec specific limits
                            Tuple<int, int> limits = masterProfile.GetBitrateLimitation(encodingFormat);
                            if (limits.Item1 > targetBitRate)
                            {
                                targetBitRate = limits.Item1;
                            }
                            if (limits.Item2 < targetBitRate)
                            {
                                targetBitRate = limits.Item2;
                            }
                        }
                        NumericPropertiesHelper.SetBestMatchingSupportedValue(encoder.Video.Bitrate, targetBitRate);
                    }
                    // Precision is applied in every non-VBR case, even when no bitrate was
                    // computed.
                    SetAttributeIfSupported(encoder.Video.Quality, profile.EncodingPrecisionID);
                }
                else
                {
                    double QualityFactor = 0;
                    // Auto uses the profile's own VBR quality. The presets map through
                    // EncodingVBRQualityMap, and any unlisted size type falls back to Good.
                    if (profile.OutputSizeTypeID.ID == OutputSizeTypes.SizeAuto)
                        QualityFactor = profile.VBRVideoQuality;
                    else
                    {
                        switch (profile.OutputSizeTypeID.ID)
                        {
                            case OutputSizeTypes.SizeLowSize:
                                QualityFactor = EncoderQuality.EncodingVBRQualityMap[EncoderQuality.QualityFactor.Low];
                                break;
                            case OutputSizeTypes.SizeIntermediateSize:
                                QualityFactor = EncoderQuality.EncodingVBRQualityMap[EncoderQuality.QualityFactor.Moderate];
                                break;
                            case OutputSizeTypes.SizeGoodSize:
                                QualityFactor = EncoderQuality.EncodingVBRQualityMap[EncoderQuality.QualityFactor.Good];
                                break;
                            case OutputSizeTypes.SizeHighSize:
                                QualityFactor = EncoderQuality.EncodingVBRQualityMap[EncoderQuality.QualityFactor.VeryGood];
                                break;
                            default:
                                QualityFactor = EncoderQuality.EncodingVBRQualityMap[EncoderQuality.QualityFactor.Good];
                                break;
                        }
                    }
                    encoder.Video.Quality.SetValueIfSupported(QualityFactor);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies the bitrate to every encoder, re-estimates the output and returns whole
        /// megabytes, truncated by integer division. The encoders are left at that bitrate.
        /// </summary>
        private static int GetSizeAtSelectedBitrate(EncoderContainer encoderContainer, int bitrate, IMediaSource mediaSource)
        {
            foreach (var encoder in encoderContainer.Encoders)
            {
                encoder.Video.Bitrate.SetValueIfSupported(bitrate);
            }
            mediaSource.UpdateEstimatedSize();
            return (int)(mediaSource.CompressedSize / 1024 / 1024);
        }

        /// <summary>
        /// Calculates and sets the video bitrate so that the taget size is reached for the given media source
        /// </summary>
        /// <param name="encoderContainer"></param>
        /// <param name="targetSize">Expected output size in MB</param>
        /// <param name="mediaSource">The source for estimating the output size</param>
        public static void SetFitToTargetBitrate(this EncoderContainer encoderContainer, int targetSize, IMediaSource mediaSource)
        {
            // The default encoder's bitrate property supplies the range and step for all encoders.
            // Nothing happens if it is unsupported, has no range or currently holds 0.
            var prop = encoderContainer.Default.Video.Bitrate;
            if (!prop.IsSupported || prop.SupportedRange == null || prop.Value == 0)
            {
                return;
            }

            int min = prop.SupportedRange.Min;
            int max = prop.SupportedRange.Max;

            int outputMin = 0;
            int outputMax = 0;

            // Two probes at the range ends give the achievable size span. Between them and the
            // final loop, the encoders sit at the maximum bitrate.
            outputMin = GetSizeAtSelectedBitrate(encoderContainer, min, mediaSource);
            outputMax = GetSizeAtSelectedBitrate(encoderContainer, max, mediaSource);

            // already target size would be too small/big -> use min/max bitrate
            if (targetSize < outputMin)
            {
                targetSize = outputMin;
            }
            if (targetSize > outputMax)
            {
                targetSize = outputMax;
            }
            int step = prop.SupportedRange.Step;

            // Maps the target size linearly between the sizes estimated at the minimum and maximum
            // bitrate. For example, min 1000, max 9000, outputMin 100 MB, outputMax 500 MB and a
            // target of 300 MB give 5000. If both estimates are equal, the maximum bitrate is used.
            int CalculatedFitToTargetBitrate = (outputMax == outputMin) ? max : (int)(double)((targetSize - outputMin) / (double)(outputMax - outputMin) * (max - min)) + min;

            // set to supported, rounded value
            CalculatedFitToTargetBitrate = (CalculatedFitToTargetBitrate + (step / 2)) / step * step;

            // Every encoder in the container receives the same bitrate.
            foreach (var encoder in encoderContainer.Encoders)
            {
                encoder.Video.Bitrate.SetValueIfSupported(CalculatedFitToTargetBitrate);
            }
        }

        /// <summary>
        /// sets the encoder properties according to the profile
        /// </summary>
        /// <param name="encoder"></param>
        /// <param name="profile"></param>
        /// <param name="mediaItem"></param>
        /// <param name="audioOnly"></param>
        public static void SetEncoderProperties(this IEncoder encoder, RecodeBaseProfile profile, IStreamContainer mediaItem, bool audioOnly = false)
        {
            // Normally, the profile passed already was the master profile, so querying it here might be not necessary
            var masterProfile = RecodeJobManager.GetMasterProfile(profile);

            // Each step that has no catch of its own ends in this outer catch. Such an exception
            // silently skips every later step, the audio streams included.
            try
            {
                // Audio-only mode skips the target size and every video step, while the audio loop
                // below always runs.
                if (!audioOnly)
                {
                    #region Set OutputSize

                    if (profile.OutputSizeTypeID.ID == OutputSizeTypes.SizeFitToTargetSize)
                    {
                        // convert MB value to byte value
                        encoder.TargetSize.SetValueIfSupported((Int64)profile.OutputFitToTargetSizeID.NumValue * 1024 * 1024);
                    }
                    else
                    {
                        // Any size type other than fit-to-target clears the target size to 0.
                        encoder.TargetSize.SetValueIfSupported(0);
                    }

                    #endregion

                    #region Set Video Encoding Properties
                    // A format of None skips every video setting, but the audio loop still runs.
                    if (profile.VideoFormatID.ID != VideoEncoding.None)
                    {
                        IVideoStream mediaItemVideostream = null;
                        if (mediaItem != null)
                        {
                            // The first video stream among the item's descendants is used as the
                            // source for framerate, resolution and scan type.
                            mediaItemVideostream = mediaItem.Descendants().FirstOrDefault(o => o is IVideoStream) as IVideoStream;
                        }

                        // The format is settled first because it may rewrite VideoFormatID and
                        // SubProfile, which the later steps read.
                        SetVideoFormat(encoder, profile);

                        #region Set Framerate Value

                        try
                        {
                            // Fixed Framerate: Look into actual video framerate and set it
                            // Preset Framerate: set it accordingly to profile setting

                            var framerate =
                                (profile.FrameRateID.ID == FrameRate.Default && mediaItemVideostream != null) ? mediaItemVideostream.FrameRate : (profile.FrameRateID.NumValue / 1000.0);

                            if (profile.FrameRateID.ID == FrameRate.Default)
                            {
                                // A Default rate is clamped in thousandths inside the master
                                // profile's allowed range. For example, 29.97 becomes 29970, is
                                // clamped and is then divided back by 1000.
                                framerate = masterProfile.FrameRateID.GetValueWithinAllowedRange((int)(1000 * framerate)) / 1000d;
                            }

                            NumericPropertiesHelper.SetBestMatchingSupportedValue(
                                    encoder.Video.Framerate,
                                    framerate);

                        }
                        catch (Exception)
                        {
                        }

                        #endregion

                        #region Set Video Size & Corrected Resolution



                        // Only DVD titles that are not menus and whose configurator options report
                        // chapter splitting turn this on. It is passed to the resolution helper
                        // and disables crop in the aspect step.
                        var PreciseFitToTargetSize   = false;

                        if (mediaItem is PttDvdTitle &&
                        !(mediaItem is PttDvdMenu) &&
                        (mediaItem as PttDvdTitle).PttConfigurator != null)
                        {

                            var options = (mediaItem as PttDvdTitle).PttConfigurator.GetItemOptions();
                            if (options != null)
                            {
                                PreciseFitToTargetSize = OptionsHelper.GetSpliteByChapter(options);
                                // The options object is released once its value has been read.
                                if (System.Runtime.InteropServices.Marshal.IsComObject(options)) System.Runtime.InteropServices.Marshal.ReleaseComObject(options);
                            }

                        }

                        try
                        {
                            if (mediaItemVideostream != null)
                            {
                                ResolutionHelper.SetCorrectedResolution(encoder, profile, masterProfile, mediaItemVideostream, mediaItem.Rotate, PreciseFitToTargetSize);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        #endregion

                        #region Quality/Bitrate Settings
                        try
                        {
                            // Bitrate mode goes to the encoder before SetVideoBitrate, which
                            // branches on the profile's mode.
                            encoder.Video.BitrateMode.SetValueIfSupported(profile.VideoBitRateModeID.ID);
                        }
                        catch (Exception)
                        {
                        }

                        SetVideoBitrate(encoder, profile);

                        #endregion

                        #region Set Aspect Ratio (PTT sets AspectRatio fix)

                        try
                        {
                            // if autodetect is selected, we need the source aspect value...
                            // problem is, that a lot of encoders in our split is very determined to do whatever they want with
                            // the aspect (pad, crop, stretch, etc.) even if AS values is selected. We don't even know if the
                            // encoder will need the values at all. Therefore we calculate and possibly even crop here to get out
                            // of the way of the encoder
                            var crop = mediaItem != null ? mediaItem.Crop : new CropRect();

                            // if we need to rotate, the calculation still works.
                            var rotated = mediaItem != null && (mediaItem.Rotate == 90 || mediaItem.Rotate == 270);
                            var hascrop = !crop.IsEmpty;
                            if (PreciseFitToTargetSize)
                            {
                                // some muxers don't set all streams properly for cropped playback, deactivate crop o aspect ratio here
                                hascrop = false;
                            }
                            // Auto aspect combined with an active crop is forced to 16:9. Every
                            // other case passes the profile's selection through unchanged.
                            var aspectratio = profile.AspectRatioID.ID == AspectSelection.Auto_AS && hascrop ?
                                              AspectSelection._16_9_AS : profile.AspectRatioID.ID;


                            var pttAspectProperty = encoder.Video.AspectRatio as PttAspectProperty;
                            var pttFileStreamContainer = mediaItem as PttFileStreamContainer;

                            double par = 0.0;
                            if (pttFileStreamContainer != null && pttFileStreamContainer.StreamMetaData != null)
                            {
                                par = pttFileStreamContainer.StreamMetaData.GetDouble(PropertyKeyFactory.Create(PredefinedPropertyKey.PixelAspectRatio));
                                pttFileStreamContainer.StreamMetaData.GetDimension(PropertyKeyFactory.Create(PredefinedPropertyKey.SourceResolution));
                            }

                            // With a specialised aspect property and a positive pixel aspect ratio
                            // from the metadata, the ratio is applied first, with the second
                            // argument false for 90° or 270° rotation, and then the selection.
                            // Otherwise only the selection is set.
                            if (pttAspectProperty != null && par > 0.0)
                            {
                                pttAspectProperty.SetAspectValue(par, !rotated);
                                pttAspectProperty.SetValueIfSupported(aspectratio);
                            }
                            else
                            {
                                encoder.Video.AspectRatio.SetValueIfSupported(aspectratio);
                            }
                        }
                        catch (Exception)
                        {
                        }

                        #endregion

                        #region Set FirstPass disabled

                        // The pass comes from the profile's encoding method.
                        SetEncodingPass(encoder, profile.EncodingMethodID.ID);

                        #endregion

                        #region Set Deinterlace setting

                        try
                        {
                            // Auto deinterlaces an interlaced source with top field first and
                            // marks the output progressive, and otherwise marks it interlaced. An
                            // explicit mode is applied with a progressive signal, and Off marks
                            // the output interlaced.
                            if (profile.DeinterlaceID.ID == Deinterlacing.DeinterlaceAuto)
                            {
                                if (mediaItemVideostream != null && mediaItemVideostream.ScanType == VideoScanType.Interlaced)
                                {
                                    encoder.Video.Deinterlacing.SetValueIfSupported(Deinterlacing.DeinterlaceTopField);
                                    encoder.Video.SignalType.SetValueIfSupported(VideoSignalType.SignalProgressive);    // kompatible Werte im deinterlace
                                }
                                else
                                {
                                    encoder.Video.SignalType.SetValueIfSupported(VideoSignalType.SignalInterlaced);
                                }
                            }
                            else if (profile.DeinterlaceID.ID != Deinterlacing.Off)
                            {
                                encoder.Video.Deinterlacing.SetValueIfSupported(profile.DeinterlaceID.ID);
                                encoder.Video.SignalType.SetValueIfSupported(VideoSignalType.SignalProgressive);
                            }
                            else
                            {
                                encoder.Video.SignalType.SetValueIfSupported(VideoSignalType.SignalInterlaced);
                            }
                        }
                        catch (Exception) { }
                        #endregion

                        #region Set Resizing Method

                        try
                        {
                            // The resizing method is passed unchanged; a refused value leaves the
                            // encoder's method.
                            encoder.Video.ResizingMethod.SetValueIfSupported(profile.ResizingMethodID.ID);
                        }
                        catch (Exception) { }
                        #endregion

                        #region Set AI Upscaling Settings

                        try
                        {
                            // The profile's model is used only when the enable flag is exactly
                            // true. A false or null flag sends None.
                            AIUpscalingModel mydflt = profile.IsAIUpscalingEnabled.ID == true ? profile.AIUpscalingModelID.ID : AIUpscalingModel.None;
                            encoder.Video.AIUpscalingModel.SetValueIfSupported(mydflt);
                        }
                        catch (Exception) { }

                        #endregion

                        #region Set Hardware AI Upscaling Settings

                        try
                        {
                            // Hardware use needs the enable option set and the cancel option
                            // clear.
                            bool allowhardw = (!Locator.Options.PerformanceOptions.CancelHardwareAISR) && Locator.Options.PerformanceOptions.EnableHardwareAISR;
                            encoder.Video.AIHardwareAcceleratedLevel.SetValueIfSupported(allowhardw ? -1 : 0);   // historically always 0 (NVIDIA) - at time of writing, "-1" corresponds to automatic selection
                            encoder.Video.AIHardwareEngine.SetValueIfSupported(!Locator.Options.PerformanceOptions.AISREngineDirectML ? -1 : 0); // History: -1 - ignore hardware 0 - automatically select hardware
                        }
                        catch (Exception) { }

                        #endregion

                        // The extended codec parameters apply only to encoders whose type matches
                        // this exact string. A single try wraps them all, so the first exception
                        // skips the remaining ones.
                        if (encoder.EncoderType == "NMT.ProfileType.EllemexDigital.Generic..{3A1C53C4-A946-4218-939F-B744F03318F3}")
                        {
                            #region Max Keyframe and ND specific Parameters
                            try
                            {
                                SetMaxKeyframeInterval(encoder, profile);
                                SetAttributeIfSupported(encoder.Video.MaxReferenceFrames, profile.MaxReferenceFrames);
                                SetAttributeIfSupported(encoder.Video.UMotionVectors, profile.UMotionVectors);
                                SetAttributeIfSupported(encoder.Video.Deblocking, profile.Deblocking);
                                SetAttributeIfSupported(encoder.Video.DeblockingStrength, profile.DeblockingStrength);
                                SetAttributeIfSupported(encoder.Video.FourMotionVectorsPM, profile.FourMotionVectorsPM);
                                SetAttributeIfSupported(encoder.Video.BidirectPrediction, profile.BidirectPrediction);
                                SetAttributeIfSupported(encoder.Video.MaxConsBFrames, profile.MaxConsBFrames);
                                SetAttributeIfSupported(encoder.Video.Cabac, profile.Cabac);
                                SetAttributeIfSupported(encoder.Video.WPrediction, profile.WPrediction);
                                SetAttributeIfSupported(encoder.Video.InterlacedEnc, profile.InterlacedEnc);
                                SetAttributeIfSupported(encoder.Video.QuaterPixelPrecision, profile.QuaterPixelPrecision);
                                SetAttributeIfSupported(encoder.Video.GMotionCompensation, profile.GMotionCompensation);
                                SetAttributeIfSupported(encoder.Video.Transform8x8, profile.Transform8x8);
                                SetAttributeIfSupported(encoder.Video.PictureLevel, profile.PictureLevel);
                                SetAttributeIfSupported(encoder.Video.MacroblockLevel, profile.MacroblockLevel);
                            }
                            catch (Exception)
                            {
                            }
                            #endregion
                        }
                    }
                    #endregion
                }

                // Enabled audio streams are taken in Index order and mapped to encoder audio slots
                // 0, 1, 2 and so on. For example, enabled streams with Index 3 and 1 put stream 1
                // in slot 0.
                var audioStreams = from a in mediaItem.Descendants().Where(a => a is IAudioStream && a.Enabled).OrderBy(a => a.Index) select a as IAudioStream;
                int my = 0;
                foreach (var audioStream in audioStreams)
                {
                    #region Set Audio Properties

                    // The slot counter advances before the null checks, so a stream without
                    // profile attributes still uses up its slot.
                    var audioEncoder = encoder.Audio(my++);
                    var audioItem = audioStream as IAudioStreamWithProfile;
                    var audioAttributes = (audioItem != null) ? audioItem.AudioAttributes : null;

                    if (audioEncoder != null && audioAttributes != null)
                    {
                        audioEncoder.SetProfileAudioAttributes(masterProfile, audioAttributes, audioStream);
                    }
                    #endregion
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Acts only when the property is supported and writable. The initial 149 is replaced on
        /// every path.
        /// </summary>
        private static void SetMaxKeyframeInterval(IEncoder encoder, RecodeBaseProfile profile)
        {
            var prop = encoder.Video.MaxKeyframeInterval;
            if (prop.IsSupported && !prop.IsReadOnly)
            {
                int defaultInterval = 149;
                // A null or 0 interval derives one from the pixel count. It is 300 at 76800 pixels
                // or fewer and 30 at 921600 or more, interpolated linearly in between.
                if (profile.MaxKeyframeInterval.ID == null || profile.MaxKeyframeInterval.ID == 0)
                {
                    long resolution = profile.ResolutionX * profile.ResolutionY;
                    int HD720p = 921600;
                    int SD = 76800;

                    if (resolution <= SD)
                    {
                        defaultInterval = 300;
                    }
                    else if (resolution >= HD720p)
                    {
                        defaultInterval = 30;
                    }
                    else
                    {
                        // Integer arithmetic on long. For example, 640x480 = 307200 gives 270 *
                        // 230400 / 844800 = 73, so the interval is 300 − 73 = 227.
                        defaultInterval = (int)(300 - ((270 * (resolution - SD)) / (HD720p - SD)));
                    }
                }
                else
                {
                    // A profile value other than null or 0 is used as given.
                    defaultInterval = (int)profile.MaxKeyframeInterval.ID;
                }

                prop.SetValueIfSupported(defaultInterval);
            }
        }
    }
}
