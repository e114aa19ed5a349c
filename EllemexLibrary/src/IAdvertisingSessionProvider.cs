using System.Collections.Generic;
using Ellemex.License;

namespace Ellemex.Library
{
    /// <summary>
    /// The application side of the licence engine's advertising session (the application class
    /// implements it); <see cref="AdvertisingSessionWrapper"/> runs licence checks inside it.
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
