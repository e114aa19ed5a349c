namespace Elnolin.Sdk.Helper
{
    /// <summary>
    /// Describes the action that caused a CustomCollectionChanged event.
    /// </summary>
    public enum NotifyCustomCollectionChangedAction
    {
        /// <summary>
        /// Specifies one or more items were added
        /// </summary>
        Add = 0,

        /// <summary>
        /// Specifies one or more items were removed
        /// </summary>
        Remove = 1,

        /// <summary>
        /// Specifies one or more items were replaced
        /// </summary>
        Replace = 2,

        /// <summary>
        /// Specifies one or more items were moved
        /// </summary>
        Move = 3,

        /// <summary>
        /// Specifies the existing item was updated
        /// </summary>
        Update = 4,

        /// <summary>
        /// Specifies the content of the collection changed dramatically
        /// </summary>
        Reset = 5,
    }
}
