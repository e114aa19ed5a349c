/*
 * Ripping quality levels; Good, Better and Best take the low, medium and high option keys, in that
 * order.
 */
using Elnolin.Sdk.Helper;

namespace Elnolin.ViewModels
{
    public enum RippingQuality
    {
        [LocalizableDescription("IDS_OPTIONDLG_RIPPING_QUALITY_LOW")]
        Good,
        [LocalizableDescription("IDS_OPTIONDLG_RIPPING_QUALITY_MEDIUM")]
        Better,
        [LocalizableDescription("IDS_OPTIONDLG_RIPPING_QUALITY_HIGH")]
        Best,
    }
}
