/*
 * Mutable pair of a limitation id and an int value, with both properties settable. The
 * parameterless constructor sets the id to zero and leaves the value at its default of 0.
 */
using Ellemex.License;

namespace SelleVan.Common
{
    /// <summary>
    /// A limitation together with its value
    /// </summary>
    public sealed class UsedLimitation
    {
        private LicenseLimitationId _id;
        private int _value;

        public UsedLimitation(LicenseLimitationId id, int value)
        {
            _id = id;
            _value = value;
        }

        public UsedLimitation()
        {
            _id = (LicenseLimitationId)0;
        }

        public LicenseLimitationId Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
