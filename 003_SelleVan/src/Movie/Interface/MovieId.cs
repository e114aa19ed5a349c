using System;


namespace SelleVan.Movie.Interface
{
    /// <summary>
    /// Identity is a fresh Guid. Two ids are equal only when they share the same Guid, and an id
    /// can only be made through NewID.
    /// </summary>
    public class MovieId : IEquatable<MovieId>
    {
        private Guid _id;

        private MovieId()
        {
            _id = Guid.NewGuid();
        }

        public static MovieId NewID()
        {
            return new MovieId();
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return (obj is MovieId) && Equals((MovieId)obj);
        }

        public override string ToString()
        {
            return _id.ToString();
        }

        public bool Equals(MovieId other)
        {
            if (other == null)
            {
                return false;
            }

            if (Object.ReferenceEquals(this, other))
            {
                return true;
            }

            // The exact runtime types must match, so a subclass instance never equals a base
            // instance with the same Guid.
            if (this.GetType() != other.GetType())
            {
                return false;
            }

            return _id == other._id;
        }

        public static bool operator ==(MovieId lhs, MovieId rhs)
        {
            if (Object.ReferenceEquals(lhs, rhs))
            {
                return true;
            }

            // The casts to object avoid calling this operator recursively while checking for null.
            if (((object)lhs == null) || ((object)rhs == null))
            {
                return false;
            }

            return lhs.Equals(rhs);
        }

        public static bool operator !=(MovieId lhs, MovieId rhs)
        {
            return ! (lhs == rhs);
        }
    }
}
