namespace CymeLix.NET.AI.Task
{
    /// <summary>
    /// Kind of task service the generator targets.
    /// </summary>
    public enum TaskGroup
    {
        /// <summary>
        /// For general purpose, e.g using EllemexAI service to create high resolution images and so on.
        /// </summary>
        General,

        /// <summary>
        /// For remove background.
        /// </summary>
        RemoveBackground,

        /// <summary>
        /// For restoration.
        /// </summary>
        Restoration,

        /// <summary>
        /// Audio-to-subtitle tasks.
        /// </summary>
        Subtitle,
    }
}
