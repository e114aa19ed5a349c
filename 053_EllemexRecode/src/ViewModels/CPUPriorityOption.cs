/*
 * CPU priority choices, each tagged with a localizable resource key for its display text; High is
 * 0 and the default value, and Low is 4.
 */
namespace Ellemex.Recode.ViewModels
{
    public enum CPUPriorityOption
    {
        [Ellemex.Recode.CommonContracts.LocalizableDescriptionAttribute("idsHigh")]
        High,
        [Ellemex.Recode.CommonContracts.LocalizableDescriptionAttribute("idsAboveNormal")]
        AboveNormal,
        [Ellemex.Recode.CommonContracts.LocalizableDescriptionAttribute("idsNormal")]
        Normal,
        [Ellemex.Recode.CommonContracts.LocalizableDescriptionAttribute("idsBelowNormal")]
        BelowNormal ,
        [Ellemex.Recode.CommonContracts.LocalizableDescriptionAttribute("idsLow")]
        Low,
    }
}
