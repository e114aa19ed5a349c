/*
 * Declares an account's basic profile as read-write strings, plus a Copy call that takes another
 * IAccountBasics as its source.
 */
namespace Elnolin.Sdk.ViewModels
{
    public interface IAccountBasics
    {
        string Id { get; set; }

        string Email { get; set; }

        string Language { get; set; }

        string Country { get; set; }

        string State { get; set; }

        string FirstName { get; set; }

        string LastName { get; set; }

        void Copy(IAccountBasics source);
    }
}
