namespace Elnolin.DeviceOperations
{
    /// <summary>
    /// The steps a copy task reports to its transaction (StatusEventArgs).
    /// </summary>
    public enum TaskStatus
    {
        StartProcessingItem,
        ItemProcessed,
        TaskCompleted
    }
}
