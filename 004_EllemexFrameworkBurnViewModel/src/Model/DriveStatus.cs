/*
 * Enumerates drive states, from no information through accessible to several kinds of unavailable.
 */
namespace Ellemex.Framework.Burn.ViewModel
{
    public enum DriveStatus
    {
        Drive_NoStateInfos,
        Drive_Accessible,
        Drive_NoRightsToAccessDevice,
        DriveNoCertification,
        DriveNotConnected
    }
}
