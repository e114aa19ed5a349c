namespace Ellemex.Recode
{
    /// <summary>
    /// Level1 menu
    /// </summary>
    public enum Level1
    {
        /// <summary>
        /// Members take implicit values in declaration order, so inserting one shifts the value of
        /// every later member.
        /// </summary>
        Empty,
        General,
        Rip,
        Convert,
    }

    /// <summary>
    /// Level 2:
    /// when "General" is selected in Level A
    /// </summary>
    public enum GeneralLevel2
    {
        /// <summary>
        /// Empty is the zero value, so a default-initialised field reads as no selection.
        /// </summary>
        Empty,
        ApplicationSetting,
        ImportFromMediaBrowser,
        EraseDisc,
        DiscInfo,
    }

    public enum GeneralContextScreen
    {
        Empty,
        HOMEScreen,
        EraseDiscScreen,
        DiscInfoScreen
    }

    public enum GeneralContextError
    {
        Empty,
        NoErrorDialog,
        VCRedistErrorDialog,
        ImportErrorDialog,
        RipErrorDialog,
        ConvertErrorDialog,
    }

    /// <summary>
    /// Level 2:
    /// when "Convert" is selected in Level A
    /// </summary>
    public enum ConvertLevel2
    {
        Empty,
        ConvertFromVideoFiles,
        ConvertFromOnlineVideo,
        ConvertVideoFileTo,
        ConvertAudioFrom,
        ConvertAudioTo,
        EditProfile,
        EditVideo,
        EditAudio,
    }

    /// <summary>
    /// Level 3:
    /// when "Convert ->Edit Profile" is selected 
    /// </summary>
    public enum ConvertContextScreen
    { 
        /// <summary>
        /// Empty is the zero value and stands for no screen selected.
        /// </summary>
        Empty,
        ConvertScreen,
        EditProfileScreen,
        EditEncoder,
        EditVideoScreen, 
        EditAudioScreen,
        PlaybackScreen
    }

    /// <summary>
    /// Level 3:
    /// when "Convert -> Convert" is selected 
    /// </summary>
    public enum ConvertLevel3
    {
        Empty,
        ConvertVideoFileToFileFormat,
        ConvertVideoFileToTablet,
        ConvertVideoFileToSmartphone,
        ConvertVideoFileToHomeEntertainment,
        ConvertVideoFileToiPod,
        ConvertAudioToFileFormat,
        ConvertAudioToTablet,
        ConvertAudioToSmartphone,
        ConvertAudioToAudioPlayer,
        ConvertAudioToHomeEntertainment,
        CropVideo,
        TrimVideo,
        RotateVideo,
        RevertVideoToOriginal,
        TrimAudio,
        RevertAudioToOriginal,
        ExportChaptersAsSingleFiles,
    }


    /// <summary>
    /// Level 2:
    /// when "Rip" is selected in Level A
    /// </summary>
    public enum RipLevel2
    { 
        Empty,
        RipFromVideoDisc,
        RipvideoDiscToVideoFile,
        RipDVDToDVD,
        EditProfile,
        EditVideo,
        EditAudio,
        RipVideoDiscToAudioFiles
    }

    /// <summary>
    /// Level 3:
    /// when "Rip->Edit Profile" is selected 
    /// </summary>
    public enum RipContextScreen
    {
        /// <summary>
        /// Empty is the zero value and stands for no screen selected.
        /// </summary>
        Empty,
        RecodeScreen,
        EditProfileScreen,
        EditEncoder,
        EditVideoScreen,
        EditAudioScreen,
        PlaybackScreen
    }

    /// <summary>
    /// Level 3:
    /// when "Rip->Convert" is selected
    /// </summary>
    public enum RipLevel3
    {
        Empty,
        RipfromDVDVideo,
        RipFromAVCHD,
        RipFromBD,
        RipVideoDiscToMPEG4,
        RipVideoDiscToTablet,
        RipVideoDiscToSmartphone,
        RipVideoDiscToHomeEntertainment,
        RipVideoDiscToiPod,
        RipDVDToDVDDisc,
        RipDVDToDiscImage,
        RipDVDToHardDriveStructure,
        CropVideo,
        TrimVideo,
        RevertVideoToOriginal,
        TrimAudio,
        RevertAudioToOriginal,
        ExportChaptersAsSingleFiles
    }
}
