using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Commands;

namespace BackItUp.Infrastructure
{
    /// <summary>
    /// Defines a BackItUp commands container
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class BackItUpCommandsProxy
    {
        /// <summary>
        /// Gets a command that displays the restore options page
        /// </summary>
        public virtual CompositeCommand ResetOptionsCommand
        {
            // Every proxy instance returns the one static composite command, so handlers
            // registered through any proxy are shared by all of them.
            get { return BackItUpCommands.ResetOptionsCommand; }
        }
    }
}
