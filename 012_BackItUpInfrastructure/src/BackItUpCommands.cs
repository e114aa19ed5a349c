using Microsoft.Practices.Prism.Commands;

namespace BackItUp.Infrastructure
{
    /// <summary>
    /// Defines all BackItUp Commands.
    /// </summary>
    public static class BackItUpCommands
    {
        /// <summary>
        /// Gets or sets the reset options command.
        /// </summary>
        /// <value>The reset options command.</value>
        public static CompositeCommand ResetOptionsCommand { get => resetOptionsCommand; set => resetOptionsCommand = value; }

        /// <summary>
        /// The reset options command
        /// </summary>
        private static CompositeCommand resetOptionsCommand = new CompositeCommand();
    }
}
