// Stand-in for Prism 4 (Microsoft.Practices.Prism), which no registry serves: only the members the backup program calls.
using System;

namespace Microsoft.Practices.Prism.Events
{
    /// <summary>
    /// Identifies one subscription to an event.
    /// </summary>
    public class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        private readonly Guid token = Guid.NewGuid();

        public bool Equals(SubscriptionToken other)
        {
            return other != null && token == other.token;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as SubscriptionToken);
        }

        public override int GetHashCode()
        {
            return token.GetHashCode();
        }
    }
}
