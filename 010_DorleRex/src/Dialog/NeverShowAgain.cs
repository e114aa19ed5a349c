namespace DorleRex.Dialog
{
    using System;

    /// <summary>Represents an object used by <see cref="UXMessageBox"/> dialog window
    /// for the option "never show again".</summary>
    public class NeverShowAgain
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NeverShowAgain"/> class.
        /// </summary>
        /// <param name="getValue">Specifies the requested "show value".</param>
        /// <param name="setValue">Specifies the updated "show value".</param>
        public NeverShowAgain(Func<bool> getValue, Action<bool> setValue)
        {
            // Both delegates are required. Their setters are private, so Get and Set are never
            // null after construction.
            if (null == getValue)
            {
                throw new ArgumentNullException("getValue");
            }
            if (null == setValue)
            {
                throw new ArgumentNullException("setValue");
            }
            this.Get = getValue;
            this.Set = setValue;
        }

        /// <summary>Gets or sets whether the value of option "never show" will be ignored.</summary>
        public bool AlwaysShow { get; set; }

        /// <summary>Gets the show value.</summary>
        /// <returns>Returns the show value.</returns>
        public Func<bool> Get { get; private set; }

        /// <summary>Gets the updated show value.</summary>
        /// <returns>Returns updated show value.</returns>
        public Action<bool> Set { get; private set; }
    }
}
