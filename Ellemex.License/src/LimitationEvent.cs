using System;

namespace Ellemex.License
{
    /// <summary>
    /// A limitation that was hit during an advertising session, waiting for its message.
    /// </summary>
    public class LimitationEvent
    {
        public int eventId;

        public LicenseLimitationId limId;

        public string hLimName;

        public AdvertisingType adverType;

        public DateTime expDate;
    }
}
