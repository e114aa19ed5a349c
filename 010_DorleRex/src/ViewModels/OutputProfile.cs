/*
 * Output resolution and frame-rate presets numbered 0 through 5; Auto uses a localizable
 * description key and the others carry fixed Description text.
 */
using DorleRex.Helper;
using System.ComponentModel;

namespace DorleRex.ViewModels
{
    public enum OutputProfile
    {
        [LocalizableDescription("IDS_AUTO")]
        Auto = 0,

        /// <summary>
        /// A name that would start with a digit takes a leading underscore, as C# identifiers
        /// require.
        /// </summary>
        [Description("4K 30fps")]
        _4K_30fps,

        [Description("2K 30fps")]
        _2K_30fps,

        [Description("FullHD 30fps")]
        FullHD_30fps,

        [Description("HD 30fps")]
        HD_30fps,

        [Description("480p 30fps")]
        _480p_30fps,      
    }
}
