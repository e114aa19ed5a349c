/*
 * Options pages, each tagged with a localizable resource key for its title. General is 0 and the
 * default, and DevicesAndProfiles uses the key idsDevicesOption rather than a key matching its
 * name.
 */
namespace Ellemex.Recode.ViewModels
{
    public enum OptionsPage
    {
        [Ellemex.Recode.CommonContracts.LocalizableDescriptionAttribute("idsGeneralOption")]
        General,
        [Ellemex.Recode.CommonContracts.LocalizableDescriptionAttribute("idsImportOption")]
        Import,
        [Ellemex.Recode.CommonContracts.LocalizableDescriptionAttribute("idsOutputOption")]
        Output,
        [Ellemex.Recode.CommonContracts.LocalizableDescriptionAttribute("idsDevicesOption")]
        DevicesAndProfiles,
        [Ellemex.Recode.CommonContracts.LocalizableDescriptionAttribute("idsPerformanceOption")]
        Performance,
        [Ellemex.Recode.CommonContracts.LocalizableDescriptionAttribute("idsDiscOption")]
        Disc
    }
}
