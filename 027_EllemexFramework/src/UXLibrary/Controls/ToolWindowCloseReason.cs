using Microsoft.Win32.SafeHandles;

namespace Ellemex.Framework.UXLibrary.Controls
{
    /// <summary>
    /// The reason why a tool window has been closed
    /// </summary>
    public enum ToolWindowCloseReason
    {
        /// <summary>
        /// One of the <see cref="PredefinedButton"/>s has been hit which
        /// claims <see cref="PredefinedButtonType.Accept"/>
        /// </summary>
        ByPredefinedButtonAccept,
        /// <summary>
        /// The ESC key has been hit
        /// </summary>
        ByEsc,
        /// <summary>
        /// The window was closed from the system menu
        /// </summary>
        BySystemMenu,
        /// <summary>
        /// The window was closed using <see cref="EllemexWindow.Close"/>
        /// or <see cref="EllemexWindow.BeginClose"/>
        /// </summary>
        ByExplicitClose
    }
}
