using System;

namespace Elnolin.Sdk.Helper.BackItUp
{
    /// <summary>
    /// Cloud Authorization Event Argument
    /// </summary>
    public class AuthorizationEventArgs : EventArgs
    {
        /// <summary>
        /// CloudCall object
        /// </summary>
        private readonly CloudCall call;

        /// <summary>
        /// Initializes a new instance of the AuthorizationEventArgs class.
        /// </summary>
        /// <param name="call">CloudCall object</param>
        public AuthorizationEventArgs(CloudCall call)
        {
            // Both the success and failure paths raise events with this type, so handlers read
            // Call.Result to tell them apart.
            this.call = call;
        }

        /// <summary>
        /// Gets CloudCall object
        /// </summary>
        public CloudCall Call
        {
            get { return call; }
        }
    }
}
