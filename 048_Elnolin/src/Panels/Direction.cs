 

namespace Elnolin.Panels {
    /// <summary>
    /// Represents the current scroll direction
    /// </summary>
    public enum Direction {
        /// <summary>
        /// No scrolling currently
        /// </summary>
        None,

        /// <summary>
        /// Scrolling to the left side
        /// </summary>
        Left,

        /// <summary>
        /// Scrolling to the right side
        /// </summary>
        Right
    }
}
