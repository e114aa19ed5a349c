/*
 * Moves a file or folder within a device folder, with both paths built from the device root
 * combined with FromPath and ToPath. CanPerform requires distinct paths, an existing source and a
 * free destination. PerformOperation creates the destination's parent, moves a folder or a file,
 * and returns false after logging any exception. MoveFileApi in FileTransfer checks existence
 * itself before calling PerformOperation.
 */
using System;

using System.IO;
using NBService;

namespace NBWcfRestLib.Files
{
    class MoveFileOperator : FileOperator
    {
        public MoveFileOperator(TwoPathOpParams theParams) : base(theParams)
        {
            FromFullPath = Path.Combine(DeviceRootFullPath, theParams.FromPath);
            ToFullPath = Path.Combine(DeviceRootFullPath, theParams.ToPath);
        }

        public string FromFullPath { get; private set; }
        public string ToFullPath { get; private set; }

        public bool IsSourceExist { get { return UtilityFunctions.PathExists(FromFullPath); } }

        public bool IsTargetExist { get { return UtilityFunctions.PathExists(ToFullPath); } }
        public bool IsDir { get { return UtilityFunctions.IsDir(FromFullPath); } }

        public override bool CanPerform
        {
            get {
                // The comparison ignores case, so Docs\a.txt to docs\A.txt counts as the same path
                // and is refused.
                if (String.Compare(FromFullPath, ToFullPath, true) == 0)
                    return false;
                return IsSourceExist && !IsTargetExist; }

        }

        public override bool PerformOperation()
        {
            try
            {
                // The destination's parent folder is created first, so a move into a folder that
                // does not exist yet can succeed.
                UtilityFunctions.CreateDirectory(Path.GetDirectoryName(ToFullPath));
                if (IsDir)
                {
                    System.IO.Directory.Move(FromFullPath, ToFullPath);
                }
                else
                {
                    System.IO.File.Move(FromFullPath, ToFullPath);
                }
            }
            catch (Exception ex)
            {
                ServiceLogImpl.DefaultLogger.Debug("Exception", ex);
                return false;
            }
            

            return true;
        }
    }
}
