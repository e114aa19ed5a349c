/*
 * Chooses the restore runner for parsed RestoreData by its Version. Rework maps to
 * NbixDataRestore, BackupCatalog to NbiDataRestore, OldStructFormat to OldDataRestore and
 * DriveBackup to DriveRestore.
 */
using System;

namespace LocalFileRestore.Runner
{
    public class RunnerFactory
    {
        public static BaseRestore GetRunner(RestoreData resData)
        {
            // Null data gives a null runner without logging.
            if (resData == null)
            {
                return null;
            }
            
            BackItUp.NLogger.LogHelper.DefaultLogger.Debug("RunnerFactory-GetRunner");
            // Logs the data's main fields before choosing; the password is not among them.
            resData.Debug();
            
            BaseRestore runner = null;
            // A Version outside the four cases leaves runner null, which the caller receives.
            switch (resData.Version)
            {
                case DataVersion.Rework:
                    {
                        runner = new NbixDataRestore(resData);
                        break;
                    }
                case DataVersion.BackupCatalog:
                    {
                        runner = new NbiDataRestore(resData);
                        break;
                    }
                case DataVersion.OldStructFormat:
                    {
                        runner = new OldDataRestore(resData);
                        break;
                    }
                case DataVersion.DriveBackup:
                    {
                        runner = new DriveRestore(resData);
                        break;
                    }
            }
            return runner;
        }
    }
}
