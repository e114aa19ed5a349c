/*
 * Deletes a file or a whole folder at the device root combined with WorkingPath. CanPerform is
 * true only when that path exists, and PerformOperation checks this again before it deletes
 * anything.
 */
using System.IO;

namespace NBWcfRestLib.Files
{
    class DeleteFileOperator : FileOperator
    {
        public DeleteFileOperator(OnePathOpParams theParams) : base(theParams)
        {
            DeletingFullPath = Path.Combine(DeviceRootFullPath, theParams.WorkingPath);
        }

        public string DeletingFullPath { get; private set; }

        public bool IsPathExist { get { return UtilityFunctions.PathExists(DeletingFullPath); } }

        public override bool CanPerform
        {
            get { return IsPathExist; }

        }

        public override bool PerformOperation()
        {
            if (!CanPerform)
                return false;
            try
            {
                // A folder is deleted recursively with all its contents; any other path is deleted
                // as a file.
                if (UtilityFunctions.IsDir(DeletingFullPath))
                {
                    System.IO.Directory.Delete(DeletingFullPath, true);
                }
                else
                {
                    System.IO.File.Delete(DeletingFullPath);
                }

                return true;
            }
            catch (IOException)
            {
                // Only IOException becomes false. Other exceptions, such as access denied, reach
                // the caller, where DeleteFileApi reports them as Unknown.
                return false;
            }
        }
    }
}
