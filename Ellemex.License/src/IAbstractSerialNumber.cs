namespace Ellemex.License
{
    /// <summary>
    /// A serial number held by the licence.
    /// </summary>
    public interface IAbstractSerialNumber
    {
        string GetSerialString();

        DistribId GetDistrib();

        InternalGetLimitation_Error InternalGetLimitation(LicenseLimitationId id, ref long value, ref EnumLicenseLimitationState state);
    }
}
