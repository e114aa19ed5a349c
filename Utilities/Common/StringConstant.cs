namespace Utilities.Common
{
    /// <summary>
    /// Keys of navigation parameters and registry locations shared by the program's parts.
    /// </summary>
    public static class StringConstant
    {
        public const string PARAM_KEY_BACKUP_JOBUTILITY = "PARAM_KEY_BACKUP_JOBUTILITY";
        public const string PARAM_KEY_BACKUP_TASK_TYPE = "PARAM_KEY_BACKUP_TASK_TYPE";
        public const string PARAM_KEY_RESTORE_JOBUTILITY = "PARAM_KEY_RESTORE_JOBUTILITY";
        public const string PARAM_KEY_RESTORE_BROWSEUIRESTOREDATA = "PARAM_KEY_RESTORE_BROWSEUIRESTOREDATA";
        public const string PARAM_KEY_CLOUD_VIEWEXIT = "PARAM_KEY_CLOUD_VIEWEXIT";
        public const string PARAM_KEY_CLOUD_UPGRADESETTINGINFO = "PARAM_KEY_CLOUD_UPGRADESETTINGINFO";
        public const string PARAM_KEY_HOME_SELECTEDUIJOB = "PARAM_KEY_HOME_SELECTEDUIJOB";
        public const string PARAM_KEY_HOME_MODIFIEDJOB = "PARAM_KEY_HOME_MODIFIEDJOB";

        /// <summary>The program's key under HKEY_CURRENT_USER / HKEY_LOCAL_MACHINE.</summary>
        public const string REGISTRY_KEY_ELLEMEX_BACKITUP = @"Software\Ellemex\BackItUp";
    }
}
