using System.Windows;

namespace BackItUp.Theme.Models
{
    /// <summary>
    /// Model class for shell content event
    /// </summary>
    public class ShellContent
    {
        /// <summary>
        /// Used to show/hide the shell contents.
        /// </summary>
        public Visibility Visibility { get; set; }

        /// <summary>
        /// The have the current view name.
        /// </summary>
        public string CurrentViewName { get; set; }
    }
}
