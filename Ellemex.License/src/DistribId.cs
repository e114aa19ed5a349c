/*
 * Distribution channel ids of a serial, with -1 as the incorrect id; AbstractSerialNumber casts
 * the engine's integer to this type, and IsOEMDistribution compares against DISTRIB_OEM.
 */
namespace Ellemex.License
{
    /// <summary>Distribution channel of a serial.</summary>
    public enum DistribId
    {
        Distrib_Any = 0,
        Distrib_Free = 1,
        DISTRIB_OEM = 2,
        BackItUp_Trial = 3,
        BackItUp_Continue_Trial = 4,
        BackItUp_Continue_Lite = 5,
        BackItUp_incorectDistribId = -1,
    }
}
