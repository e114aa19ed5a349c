using Elnolin.Sdk.ViewModels;

namespace Elnolin.Helper
{
    /// <inheritdoc />
    /// <summary> Account basics information View Model </summary>
    public sealed class AccountBasics : IAccountBasics
    {
        /// <summary>Current user id</summary>
        public string Id { get; set; }
        /// <summary>The user email address</summary>
        public string Email { get; set; }
        /// <summary>The user language</summary>
        public string Language { get; set; }
        /// <summary>The user  state address</summary>
        public string State { get; set; }
        /// <summary>First Name of the user</summary>
        public string FirstName { get; set; }
        /// <summary>Last Name of the user</summary>
        public string LastName { get; set; }
        /// <summary>Last viewed country by the user</summary>
        public string Country { get; set; }

        /// <summary>
        /// Function for copying all data
        /// </summary>
        /// <param name="source">Source data from which copy</param>
        public void Copy(IAccountBasics source)
        {
            // A null source leaves every property unchanged instead of clearing it.
            if (source != null)
            {
                // Id is not copied, so the target keeps its own identity while taking over the
                // remaining fields from the source.
                Email = source.Email;
                Language = source.Language;
                Country = source.Country;
                State = source.State;
                FirstName = source.FirstName;
                LastName = source.LastName;
            }
        }

    }
}
