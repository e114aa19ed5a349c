namespace BackItUp.Infrastructure.Interface
{
    /// <summary>
    /// Implementers release native and COM references themselves.
    /// </summary>
    public interface ICleanup
    {
        /// <summary>
        /// Cleans up all native and Com references and any other resources that need to be cleaned up in this application domain.
        /// </summary>
        void Cleanup();
    }
}
