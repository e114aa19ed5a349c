using Elnolin.Core.Api.Helper;

namespace Elnolin.Helper
{
    /// <summary>
    /// Custom error model built on <see cref="RestErrorCode"/> constants
    /// </summary>
    public sealed class RestError
    {
        /// <summary>
        /// RestError Constructor initial params
        /// </summary>
        /// <param name="code">Current <see cref="RestErrorCode"/> constant</param>
        /// <param name="message">User friendly message in current language</param>
        /// <param name="field">Request field name</param>
        public RestError(RestErrorCode code, string message, string field)
        {
            // Values are stored exactly as given; nothing is checked for null or empty, and the
            // setters are private, so an instance never changes after construction.
            Code = code;
            Message = message;
            Field = field;
        }

        /// <summary>
        /// Readonly param of <see cref="RestErrorCode"/>
        /// </summary>
        public RestErrorCode Code { get; private set; }
        /// <summary>
        /// Readonly param of error message in current language
        /// </summary>
        public string Message { get; private set; }
        /// <summary>
        /// Readonly param of the request field the error refers to
        /// </summary>
        public string Field { get; private set; }
    }
}
