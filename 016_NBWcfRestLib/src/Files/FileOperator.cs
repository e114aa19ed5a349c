/*
 * Base for file operations: it stores the device folder's local path taken from DevicePath, and
 * subclasses implement CanPerform and PerformOperation.
 */
namespace NBWcfRestLib.Files
{
    abstract class FileOperator
    {
        public FileOperator(FileOpParams theParams)
        {
            DeviceRootFullPath = theParams.DevicePath.LocalPath;
        }

        public string DeviceRootFullPath { get; private set; }

        public abstract bool CanPerform { get; }
        public abstract bool PerformOperation();
    }
}
