namespace Elnolin.Helper
{
    /// <summary>
    /// Popup render on hardware, software or system default
    /// </summary>
    public enum PopupRenderMode
    {
        /// <summary>
        /// Popup render at hardware
        /// </summary>
        Hardware, 

        /// <summary>
        /// Popup render at software
        /// </summary>
        Software,

        /// <summary>
        /// Popup render at operation system default
        /// </summary>
        Default,
    }
}
