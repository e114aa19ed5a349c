/*
 * Declares what the licence code can ask of one serial number: its text, where and for which
 * product it was distributed, whether it is a demo or expired, which applications it starts, and
 * its limits, which InternalGetLimitation fills by reference.
 */
namespace Ellemex.License
{
    /// <summary>
    /// A serial number held by the licence.
    /// </summary>
    public interface IAbstractSerialNumber
    {
        string GetSerialString();

        string GetFormattedSerialString(SerialFormat_Flag format);

        DistribId GetDistrib();

        int GetOEM();

        EllemexProductId GetProduct();

        EllemexProductGroupId GetProductGroup();

        SerialNumberGenerationId GetGeneration();

        InstallerCategory GetInstallerCategory();

        string GetInternalProductName();

        bool IsDemo();

        bool IsExpired();

        bool IsOEMDistribution();

        bool IsRetailDistribution();

        bool IsAppStoreDistributon();

        bool IsApplicationStartable(EllemexApplicationId applicationId);

        /// <summary>
        /// Value and state are filled through ref, and the result tells success from an invalid
        /// serial.
        /// </summary>
        InternalGetLimitation_Error InternalGetLimitation(LicenseLimitationId id, ref int value, ref EnumLicenseLimitationState state);
    }
}
