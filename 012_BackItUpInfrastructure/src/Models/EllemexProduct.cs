/*
 * Store products, each with a WindowsStoreInfo attribute holding three strings. The first two have
 * the same form as the package family name and product ID that
 * WindowsStoreHelper.OpenAppInStoreAsync takes, and the third is a display name. Values are
 * numbered explicitly, so reordering members keeps stored or cast numbers stable.
 */
namespace BackItUp.Infrastructure.Models
{
    public enum EllemexProduct
    {
        [WindowsStoreInfo("EllemexAG.EllemexBurningROM_k5ye2zvjqqeaw", "9N0028R5LTPN", "Ellemex Burning ROM")]
        Ellemex_Burning_ROM = 0,
        [WindowsStoreInfo("EllemexAG.EllemexBurningROMSubscription_k5ye2zvjqqeaw", "9NCHJKFMRDLF", "Ellemex Burning ROM 365")]
        Ellemex_Burning_ROM_365 = 1,
        [WindowsStoreInfo("EllemexAG.EllemexDuplicateManager_k5ye2zvjqqeaw", "9P927K8XSNX4", "Ellemex DuplicateManager Photo")]
        Ellemex_DuplicateManager_Photo = 2,
        [WindowsStoreInfo("EllemexAG.EllemexRecode_k5ye2zvjqqeaw", "9MXLSMVDSXGH", "Ellemex Recode")]
        Ellemex_Recode = 3,
        [WindowsStoreInfo("EllemexAG.4580098F4A845_k5ye2zvjqqeaw", "9P74LC7PJ20G", "Ellemex Recode 365")]
        Ellemex_Recode_365 = 4,
        [WindowsStoreInfo("EllemexAG.EllemexDVDPlayer_k5ye2zvjqqeaw", "9N6KNQC4FXZC", "Ellemex DVD Player")]
        Ellemex_DVD_Player = 5,
        [WindowsStoreInfo("EllemexAG.EllemexVideo_k5ye2zvjqqeaw", "9PNR9B78N4BX", "Ellemex Video")]
        Ellemex_Video = 6
    }
}
