/*
 * Two output modes, each with a localized display key.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum OutputModes
    {
        [LocalizableDescription("IDS_SAME_AS_ORIGINAL")]
        SameAsOriginal,
        [LocalizableDescription("IDS_OUTPUT_TO")]
        OutputTo,
    }
}
