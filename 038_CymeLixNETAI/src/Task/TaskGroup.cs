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

        // The names the photo editor (065) groups its AI tasks by: the same groups.
        Enhance = General,
        IMAGE_DENOISE = General,
        Editing = RemoveBackground,
        BG_REMOVAL = RemoveBackground,
        Repair = Restoration,
        IMAGE_FIX = Restoration,
    }
}
