namespace SelleVan
{
    /// <summary>
    /// The sub-commands of AMCCommandId.AMC_PROFILE_Command (first argument): one per edit in the
    /// export profile dialogs. Values run from 0 in declaration order.
    /// </summary>
    public enum AMCProfileCommand
    {
        AMC_PROFILE_SetID = 0,
        AMC_PROFILE_AddNew,
        AMC_PROFILE_Delete,
        AMC_PROFILE_SetVideoMode,
        AMC_PROFILE_SetAspectRatio,
        AMC_PROFILE_SetFrameRate,
        AMC_PROFILE_SetSampleFormat,
        AMC_PROFILE_SetSize,
        AMC_PROFILE_SetQualitySetting,
        AMC_PROFILE_SetEncodingMode,
        AMC_PROFILE_SetSmartEncoding,
        AMC_PROFILE_SetMediaType,
        AMC_PROFILE_SetAudioType,
        AMC_PROFILE_SetNDAudioType,
        AMC_PROFILE_SetAudioEncoder,
        AMC_PROFILE_SetAudioBitsPerSample,
        AMC_PROFILE_SetAudioFreq,
        AMC_PROFILE_SetAudioChannel,
        AMC_PROFILE_SetWmaProfile,
        AMC_PROFILE_SetVideoFormat,
        AMC_PROFILE_TargetSizeChecked,
        AMC_PROFILE_TargetSizeValue,
        AMC_PROFILE_VideoQualityChecked,
        AMC_PROFILE_SizeStandardChecked,
        AMC_PROFILE_SizeUserDefinedChecked,
        AMC_PROFILE_SmartEncodingStandardChecked,
        AMC_PROFILE_StereoChecked,
        AMC_PROFILE_SurroundChecked,
        AMC_PROFILE_VariableBitrateChecked,
        AMC_PROFILE_ConstantBitrateChecked,
        AMC_PROFILE_ConstantBitrate,
        AMC_PROFILE_Bitrate,
        AMC_PROFILE_EncoderQuality,
        AMC_PROFILE_ResolutionWidth,
        AMC_PROFILE_ResolutionHeight,
        AMC_PROFILE_ConfigVideoEncoder,
        AMC_PROFILE_ConfigAudioEncoder,
        AMC_MotionAdaptive,
        AMC_MotionDeinterlace,
    }
}
