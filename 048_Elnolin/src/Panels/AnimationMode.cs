namespace Elnolin.Panels {
    /// <summary>
    /// Holds the current animation state.
    /// </summary>
    public enum AnimationMode {
        /// <summary>
        /// Nothing to animate
        /// </summary>
        Idle,

        /// <summary>
        /// Started animation
        /// </summary>
        Started,

        /// <summary>
        /// Animation is active
        /// </summary>
        Animating,

        /// <summary>
        /// Animation is finished
        /// </summary>
        Finished
    }
}
