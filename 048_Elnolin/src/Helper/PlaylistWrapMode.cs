namespace Elnolin.Helper {
    /// <summary>
    /// Indicates when to wrap playlist playback
    /// </summary>
    public enum PlaylistWrapMode {
        /// <summary>
        /// Never wrap playlist playback
        /// </summary>
        Never,
        /// <summary>
        /// Always wrap playlist playback
        /// </summary>
        Always,
        /// <summary>
        /// Wrap playlist playback when playlist is repeating
        /// </summary>
        IfRepeating
    }
}
