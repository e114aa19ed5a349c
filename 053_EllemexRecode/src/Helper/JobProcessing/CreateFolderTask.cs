/*
 * Creates the directory named by FolderName, and if that path already exists, tries "name(1)",
 * "name(2)" and so on in the same parent until a free name is found. The first free path is
 * created and written back into FolderName, and the task is marked Done. If creation throws, the
 * task is marked Failed with the exception message.
 */
using System;
using System.IO;
using Ellemex.Recode.Resources;

namespace Ellemex.Recode.Helper.JobProcessing
{
    internal class CreateFolderTask : RecodeTask
    {
        #region Properties

        public string FolderName { get; private set; }

        #endregion

        #region Constructors

        public CreateFolderTask(string folderName)
            : base(0)
        {
            FolderName = folderName;
        }

        #endregion

        public override void Start()
        {
            string pathString;
            var index = 0;
            var name = Path.GetFileName(FolderName);
            var directory = Path.GetDirectoryName(FolderName);

            // A break leaves index at most 10000. If the plain name and every suffix from 1 to
            // 10000 already exist, the last condition test raises index to 10001, which the check
            // below reports.
            do
            {
                string folderName = name;
                if (index > 0)
                {
                    folderName += "(" + index + ")";
                }

                pathString = Path.Combine(directory, folderName);
                if (!Directory.Exists(pathString))
                {
                    try
                    {
                        Directory.CreateDirectory(pathString);
                        FolderName = pathString;
                        TaskState = TaskState.Done;
                    }
                    catch (Exception ex)
                    {
                        ErrorMessage = ex.Message;
                        TaskState = TaskState.Failed;
                    }

                    break;
                }

            } while (index++ < 10000);

            // Too many duplicates
            if (index > 10000)
            {
                ErrorMessage = StringLoader.Load("idsCreateDirectoryErrorTooMany");
                TaskState = TaskState.Failed;
            }
        }

        public override void Stop()
        {
            //do nothing
        }
    }
}
