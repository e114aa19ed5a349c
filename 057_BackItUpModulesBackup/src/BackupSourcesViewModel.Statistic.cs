using FileExplorer.Model;

namespace BackItUp.Modules.Backup
{
    public partial class BackupSourcesViewModel
    {
        /// <summary>
        /// A path checked or cleared in the file explorer is marked so in the statistics, which count again.
        /// </summary>
        private void UpdateFileStatisticPaths(IFile content, bool isChecked)
        {
            FileStat.Add(isChecked, content.FullPath);
        }
    }
}
