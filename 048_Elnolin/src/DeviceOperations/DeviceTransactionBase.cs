namespace Elnolin.DeviceOperations
{
    /// <summary>
    /// One kind of file transfer (OperationType) with its pending items; decides whether an existing
    /// target file is replaced.
    /// </summary>
    public abstract class DeviceTransactionBase
    {
        protected DeviceTransactionBase(OperationType operationType)
        {
            this.OperationType = operationType;
        }

        public OperationType OperationType { get; private set; }

        /// <summary>
        /// True when the existing target file named fileName shall be replaced.
        /// </summary>
        public abstract bool ShouldOverwrite(string fileName);
    }
}
