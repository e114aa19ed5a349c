/*
 * Handle to one serial number held by a licence engine session, identified by its position there.
 * Every query passes the stored index to the session and casts integer results to this library's
 * enums. Nothing is cached, so each call reflects the session's current state. ApplicationLicense
 * creates these objects and shares its own session with them.
 */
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

        /// <summary>
        /// This class does not check the index; ApplicationLicense creates instances only for
        /// non-negative indexes.
        /// </summary>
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

        public string GetFormattedSerialString(SerialFormat_Flag format)
        {
            return session.FormatSerial(index, (uint)format);
        }

        public DistribId GetDistrib()
        {
            return (DistribId)session.GetSerialDistrib(index);
        }

        public int GetOEM()
        {
            return session.GetSerialOem(index);
        }

        public EllemexProductId GetProduct()
        {
            return (EllemexProductId)session.GetSerialProduct(index);
        }

        public EllemexProductGroupId GetProductGroup()
        {
            return (EllemexProductGroupId)session.GetSerialProductGroup(index);
        }

        public SerialNumberGenerationId GetGeneration()
        {
            return (SerialNumberGenerationId)session.GetSerialGeneration(index);
        }

        public InstallerCategory GetInstallerCategory()
        {
            return (InstallerCategory)session.GetSerialInstallerCategory(index);
        }

        public string GetInternalProductName()
        {
            return session.GetSerialInternalProductName(index);
        }

        public bool IsDemo()
        {
            return session.IsSerialDemo(index);
        }

        public bool IsExpired()
        {
            return session.IsSerialExpired(index);
        }

        public bool IsOEMDistribution()
        {
            // Derived here from the distribution id, whereas the retail and store checks ask the
            // session.
            return GetDistrib() == DistribId.DISTRIB_OEM;
        }

        public bool IsRetailDistribution()
        {
            return session.IsSerialRetail(index);
        }

        public bool IsAppStoreDistributon()
        {
            return session.IsSerialFromStore(index);
        }

        public bool IsApplicationStartable(EllemexApplicationId applicationId)
        {
            return session.IsSerialApplicationStartable(index, (int)applicationId);
        }

        /// <summary>
        /// On success, writes the state and value into the ref arguments and returns Success. An
        /// ArgumentOutOfRangeException from the session becomes InvalidSerial and leaves both ref
        /// arguments unchanged.
        /// </summary>
        public InternalGetLimitation_Error InternalGetLimitation(LicenseLimitationId id, ref int value, ref EnumLicenseLimitationState state)
        {
            try
            {
                long limitationValue;
                state = (EnumLicenseLimitationState)session.GetSerialLimitation(index, (int)id, out limitationValue);
                // The session's 64-bit value is narrowed to fit the int argument.
                value = (int)limitationValue;
                return InternalGetLimitation_Error.Success;
            }
            catch (ArgumentOutOfRangeException)
            {
                return InternalGetLimitation_Error.InvalidSerial;
            }
        }
    }
}
