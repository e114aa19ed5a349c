/*
 * Creates a folder at the device root combined with WorkingPath. CanPerform is true whatever
 * already exists on disk, and PerformOperation returns true unless CreateDirectory throws.
 */
using System.IO;

namespace NBWcfRestLib.Files
{
    class CreateFolderOperator : FileOperator
    {
        public CreateFolderOperator(OnePathOpParams theParams) : base(theParams)
        {
            CreatingFullPath = Path.Combine(DeviceRootFullPath, theParams.WorkingPath);
        }

        public string CreatingFullPath { get; private set; }

        public bool IsPathExist { get { return UtilityFunctions.PathExists(CreatingFullPath); } }

        public override bool CanPerform
        {
            get { return true; }

        }

        public override bool PerformOperation()
        {
            UtilityFunctions.CreateDirectory(CreatingFullPath);

            return true;
        }
    }
}
