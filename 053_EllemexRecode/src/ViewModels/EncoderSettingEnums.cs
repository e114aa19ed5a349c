/*
 * Encoder and preview setting enums. Most members carry a LocalizableDescription resource key for
 * display, while VideoEditMode has none.
 */
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.ViewModels
{
    public enum AudioFormat
    {
        /// <summary>
        /// All is 0 and the default, listed beside the specific formats rather than among them.
        /// </summary>
        [LocalizableDescription("idsAll")]
        All = 0,
        [LocalizableDescription("idsAC3")]
        AC3,
        [LocalizableDescription("idsMPEG2")]
        MPEG2,
        [LocalizableDescription("idsLinearPCM")]
        LinearPCM
    }

    public enum AudioPreview
    {
        [LocalizableDescription("idsUseWindowsAudioSettings")]
        Use_Windows_Audio_Settings = 0,
        [LocalizableDescription("idsUseStereo")]
        Use_Stereo,
        [LocalizableDescription("idsUseSPDIFHDMI")]
        Use_S_PDIF_HDMI
    }

    public enum BurnSpeed
    {
        /// <summary>
        /// Maximum is 0, so an unset BurnSpeed holds Maximum.
        /// </summary>
        [LocalizableDescription("idsBurnSpeedMax")]
        Maximum = 0,
        [LocalizableDescription("idsBurnSpeedSafeMode")]
        SafeMode,
        [LocalizableDescription("idsBurnSpeedMin")]
        Minimum,
    }

    public enum VideoEditMode
    {
        /// <summary>
        /// None is the default 0, and Trim, Crop and Rotate follow as 1 to 3.
        /// </summary>
        None = 0,
        Trim,
        Crop,
        Rotate,
    }

    public enum CropSelectionColor
    {
        [LocalizableDescription("idsBlack")]
        Black = 0,
        [LocalizableDescription("idsWhite")]
        White
    }

    public enum EncoderSettingsTabs
    {
        [LocalizableDescription("idsGeneralEncoderSettings")]
        GeneralSettings = 0,
        [LocalizableDescription("idsEncoderTools")]
        EncoderTools
    }
}
