/*
 * Enumerates the AI image tools, each member carrying a LocalizableDescription key and a Platform
 * string as its metadata; the enum holds no logic of its own. Members take implicit values 0
 * (UpscaleImage) to 13 (CutoutImage) in declaration order.
 */
using Ellemex.Library.Helper;
using Elnolin.Sdk.Helper;

namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// The plural-name rule is suppressed although the enum has no Flags attribute: each value
    /// names one tool, and values are not meant to be combined bitwise.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
    public enum EllemexAITools
    {
        [LocalizableDescription("IDS_UPSCALE_IMAGE")]
        [Platform("https://ai.example/image-upscaler")]
        UpscaleImage,

        [LocalizableDescription("IDS_RESTORE_PHOTO")]
        [Platform("https://ai.example/photo-restore")]
        RestorePhoto,

        [LocalizableDescription("IDS_COLORIZE_IMAGE")]
        [Platform("https://ai.example/colorize-photo")]
        ColorizeImage,

        /// <summary>
        /// Suppresses the spelling check for the coined word in this member's name; the next
        /// member's suppression does the same for its own name.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Denoise")]
        [LocalizableDescription("IDS_DENOISE_IMAGE")]
        [Platform("https://ai.example/denoiser")]
        DenoiseImage,

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Cartoonize")]
        [LocalizableDescription("IDS_CARTOONIZE_IMAGE")]
        [Platform("https://ai.example/photo-to-cartoon")]
        CartoonizeImage,

        [LocalizableDescription("IDS_ENHANCE_FACE")]
        [Platform("https://ai.example/face-enhancer")]
        EnhanceFace,

        [LocalizableDescription("IDS_ANIMATE_FACE")]
        [Platform("https://ai.example/face-animation")]
        AnimateFace,

        [LocalizableDescription("IDS_SHARPEN_IMAGE")]
        [Platform("https://ai.example/image-sharpener")]
        SharpenImage,

        [LocalizableDescription("IDS_COMPRESS_IMAGE")]
        [Platform("https://ai.example/image-compressor")]
        CompressImage,

        [LocalizableDescription("IDS_REMOVE_OBJECT")]
        [Platform("https://ai.example/object-remover")]
        RemoveObject,

        [LocalizableDescription("IDS_REMOVE_BACKGROUND")]
        [Platform("https://ai.example/background-remover")]
        RemoveBackground,

        [LocalizableDescription("IDS_GENERATE_BACKGROUND")]
        [Platform("https://ai.example/background-generator")]
        GenerateBackground,

        [LocalizableDescription("IDS_CHANGE_BACKGROUND")]
        [Platform("https://ai.example/background-changer")]
        ChangeBackground,

        /// <summary>
        /// Values follow position, so a new tool added after this member gets 14, while inserting
        /// one earlier would renumber every later tool and change any stored value.
        /// </summary>
        [LocalizableDescription("IDS_CUTOUT_IMAGE")]
        [Platform("https://ai.example/cut-out-image")]
        CutoutImage
    }
}
