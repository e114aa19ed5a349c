using System;
using LicenseWrap;

namespace Ellemex.License
{
    /// <summary>
    /// One serial stored in the licence engine.
    /// </summary>
    internal sealed class AbstractSerialNumber : IAbstractSerialNumber
    {
        private readonly LicenseSession session;

        private readonly int index;

        internal AbstractSerialNumber(LicenseSession session, int index)
        {
            this.session = session;
            this.index = index;
        }

        public string GetSerialString()
        {
            return session.GetSerialString(index);
        }

        public DistribId GetDistrib()
        {
            return (DistribId)session.GetSerialDistrib(index);
        }

        public InternalGetLimitation_Error InternalGetLimitation(LicenseLimitationId id, ref long value, ref EnumLicenseLimitationState state)
        {
            try
            {
                state = (EnumLicenseLimitationState)session.GetSerialLimitation(index, (int)id, out value);
                return InternalGetLimitation_Error.Success;
            }
            catch (ArgumentOutOfRangeException)
            {
                return InternalGetLimitation_Error.InvalidSerial;
            }
        }
    }
}
