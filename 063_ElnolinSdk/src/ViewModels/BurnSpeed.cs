/*
 * Lists the burn speed choices, each tagged with a resource key through LocalizableDescription.
 * The values are implicit from 0 to 3, and IBurnOptions exposes the chosen one.
 */
using Elnolin.Sdk.Helper;

// ReSharper disable InconsistentNaming

namespace Elnolin.Sdk.ViewModels
{
    public enum BurnSpeed
    {
        [LocalizableDescription("IDS_BURNSPEED_AUTO")] Automatic,
        [LocalizableDescription("IDS_BURNSPEED_MAX")] Maximum,
        [LocalizableDescription("IDS_BURNSPEED_SAFE")] SafeMode,
        [LocalizableDescription("IDS_BURNSPEED_MIN")] Minimum
    }
}
