namespace NorveBex.Worker
{
    /// <summary>
    /// The phases a worker goes through for one drive, in order.
    /// </summary>
    public enum WorkerPhase
    {
        Started,
        SecureDelete,
        Format,
        Copy,
        Verify,
        Eject,
        Finished,
        Failed,
    }
}
