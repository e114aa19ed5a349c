/*
 * Resize fitting modes, each with a display key.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum ResizeModes
    {
        [LocalizableDescription("IDS_RESIZE_TO_FIT")]
        Fit,
        [LocalizableDescription("IDS_RESIZE_TO_FILL")]
        Fill,
        /// <summary>
        /// Aliases Fit with the value 0, so converting that value to a name can give either name.
        /// </summary>
        StretchToFit = Fit,
    }
}
