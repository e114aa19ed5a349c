namespace Elnolin.Sdk.ViewModels
{
    /// <summary>
    /// An address of the user's account (as IAccountBasics holds the account's basics): all fields
    /// are settable strings; Copy takes its values from another instance.
    /// </summary>
    public interface IAccountAddress
    {
        string Id { get; set; }

        string Title { get; set; }

        string Address { get; set; }

        string City { get; set; }

        string Region { get; set; }

        string PostalCode { get; set; }

        string Country { get; set; }

        void Copy(IAccountAddress source);
    }
}
