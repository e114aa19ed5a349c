using System;


namespace SelleVan.Movie.Interface
{
    /// <summary>
    /// Identity is a fresh Guid. Two ids are equal only when they share the same Guid, and an id
    /// can only be made through NewID.
    /// </summary>
    public class ItemId : IEquatable<ItemId>
    {
        private Guid _id;

        private ItemId()
        {
            _id = Guid.NewGuid();
        }

        public static ItemId NewID()
        {
            return new ItemId();
        }

        public override int GetHashCode()
        {
            return _id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return (obj is ItemId) && Equals((ItemId)obj);
        }

        public override string ToString()
        {
            return _id.ToString();
        }

        public bool Equals(ItemId other)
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

        public static bool operator ==(ItemId lhs, ItemId rhs)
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

        public static bool operator !=(ItemId lhs, ItemId rhs)
        {
            return ! (lhs == rhs);
        }
    }
}
