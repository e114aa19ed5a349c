using Elnolin.Sdk.ViewModels;

namespace Elnolin.Helper
{
    /// <inheritdoc />
    /// <summary> Account address information View Model </summary>
    public class AccountAddress : IAccountAddress
    {
        /// <summary>Current address id</summary>
        public string Id { get; set; }
        /// <summary>Title address convention sent by user</summary>
        public string Title { get; set; }
        /// <summary>Full address string</summary>
        public string Address { get; set; }
        /// <summary>Part of address string</summary>
        public string City { get; set; }
        /// <summary>Part of address string</summary>
        public string Region { get; set; }
        /// <summary>Part of address string</summary>
        public string PostalCode { get; set; }
        /// <summary>Country chosen by the user</summary>
        public string Country { get; set; }

        /// <summary>
        /// Function for copying all data
        /// </summary>
        /// <param name="source">Source data from which copy</param>
        public void Copy(IAccountAddress source)
        {
            // A null source is ignored and every property keeps its current value.
            if (source != null)
            {
                // Unlike the account basics copy, this also copies Id, so the target takes on the
                // identity of the source address.
                Address = source.Address;
                City = source.City;
                Region = source.Region;
                PostalCode = source.PostalCode;
                Country = source.Country;
                Title = source.Title;
                Id = source.Id;
            }
        }
    }

}
