namespace Elnolin.Sdk.ViewModels
{
    using System;
    using System.Collections.Generic;

    public class AccountDataEventArgs : EventArgs
    {
        public AccountDataEventArgs(object state, params string[] properties)
        {
            this.State = state;
            // Calling with no names gives an empty array, not null; passing null explicitly leaves
            // Properties null.
            this.Properties = properties;
        }

        /// <summary>
        /// Gets a list of names that should be updated by the account synchronization.
        /// </summary>
        public IList<string> Properties { get; private set; }

        public object State { get; private set; }
    }
}
