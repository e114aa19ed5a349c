using System;

namespace Elnolin.Sdk.Dialogs
{
    /// <summary>
    /// A persisted "never show again" flag of a message: Get tells whether the user asked not to see
    /// the message again, Set stores the check box after the box closed. AlwaysShow shows the box
    /// regardless.
    /// </summary>
    public class NeverShowAgain
    {
        public NeverShowAgain(Func<bool> getValue, Action<bool> setValue)
        {
            if (getValue == null)
            {
                throw new ArgumentNullException("getValue");
            }

            if (setValue == null)
            {
                throw new ArgumentNullException("setValue");
            }

            Get = getValue;
            Set = setValue;
        }

        public bool AlwaysShow { get; set; }

        public Func<bool> Get { get; private set; }

        public Action<bool> Set { get; private set; }
    }
}
