using System;

namespace SelleVan.Common
{
    /// <summary>
    /// Represents a subscription token.
    /// </summary>
    public class SubscriptionToken : IEquatable<SubscriptionToken>
    {
        /// <summary>
        /// Each token gets its own fresh Guid, and no member copies it. In practice a token equals
        /// only itself.
        /// </summary>
        private readonly Guid _token;

        /// <summary>
        /// Initializes a new instance of the <see cref="SubscriptionToken"/> class.
        /// </summary>
        public SubscriptionToken()
        {
            _token = Guid.NewGuid();
        }

        /// <summary>
        /// Compares the current token with another one.
        /// </summary>
        /// <param name="other">Another token to compare to.</param>
        /// <returns>True if both tokens are the same.</returns>
        public bool Equals(SubscriptionToken other)
        {
            // A null token is never equal.
            if (other == null)
                return false;

            // The static Equals boxes both Guids and compares them by value.
            return Equals(_token, other._token);
        }

        /// <summary>
        /// Compares the current subcription with another instance to see if they are the same.
        /// </summary>
        /// <param name="obj">The instance to compare to the current subscription.</param>
        /// <returns>True if both instances represent the same subscription.</returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj)) { return true; }
            return Equals(obj as SubscriptionToken);
        }

        /// <summary>
        /// Gets a hash code for the current subscription
        /// </summary>
        /// <returns>A hash code representing the current subscription.</returns>
        public override int GetHashCode()
        {
            // Uses the same Guid as Equals, so equal tokens always hash alike.
            return _token.GetHashCode();
        }
    }
}
