using System.Collections.Generic;
using Ellemex.License;

namespace NorveBex.EllemexLicenseWrapper
{
    /// <summary>
    /// The application's advertising session, which AdvertisingSessionWrapper opens around a
    /// licence call and closes after it, holding SessionLock meanwhile.
    /// </summary>
    public interface IAdvertisingSessionProvider
    {
        IAdvertisingSession AdvertisingSession { get; }

        object SessionLock { get; }

        EllemexAdverSessionMode AdvertisingSessionMode { get; }

        void StartAdvertisingSession();

        void EndAdvertisingSession();

        IEnumerable<LicenseLimitationId> GetLimitations(IEnumerable<EllemexProductId> products);

        void OnLimitationActivated(LicenseLimitationId limitationId);
    }
}
