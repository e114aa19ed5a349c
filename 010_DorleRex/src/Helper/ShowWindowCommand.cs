namespace DorleRex.Helper
{
    /// <summary>
    /// Values match the Win32 ShowWindow nCmdShow codes, and several names share one value: Normal
    /// equals ShowNormal and Maximize equals ShowMaximized.
    /// </summary>
    public enum ShowWindowCommand
    {
        /// <summary>
        /// Hides the window and activates another window
        /// </summary>
        Hide = 0,
        /// <summary>
        /// Activates and displays a window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when displaying the window for the first time.
        /// </summary>
        ShowNormal = 1,
        /// <summary>
        /// Activates and displays a window. If the window is minimized or maximized, the system restores it to its original size and position. An application should specify this flag when displaying the window for the first time.
        /// </summary>
        Normal = 1,
        /// <summary>
        /// Activates the window and displays it as a minimized window.
        /// </summary>
        ShowMinimized = 2,
        /// <summary>
        /// Activates the window and displays it as a maximized window.
        /// </summary>
        ShowMaximized = 3,
        /// <summary>
        /// Maximizes the specified window.
        /// </summary>
        Maximize = 3,
        /// <summary>
        /// Restores the specified window but does not activate it.
        /// </summary>
        ShowNoActivate = 4,
        /// <summary>
        /// Activates the window and displays it in its current size and position.
        /// </summary>
        Show = 5,
        /// <summary>
        /// Minimizes the specified window and activates the next top-level window in the Z order.
        /// </summary>
        Minimize = 6,
        /// <summary>
        /// Shows the window minimized without activating it.
        /// </summary>
        ShowMinNoActive = 7,
        /// <summary>
        /// Shows the window in its current state without activating it.
        /// </summary>
        ShowNa = 8,
        /// <summary>
        /// Restores the window to its normal size and position.
        /// </summary>
        Restore = 9,
        /// <summary>
        /// Uses the show state given by the program that started the application.
        /// </summary>
        ShowDefault = 10,
        /// <summary>
        /// Minimizes even when the thread owning the window is not responding.
        /// </summary>
        ForceMinimize = 11
    }
}
