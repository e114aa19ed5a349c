// Stand-in for FileExplorer's statistics interface: the calls the backup program makes.
using System;

namespace FileExplorer.FileStatistic
{
    public interface IFileStatistic : IDisposable
    {
        event EventHandler<FileStatisticEventArgs> ScanProgressChanged;

        /// <summary>Marks paths as checked (true) or cleared (false) and counts again.</summary>
        void Add(bool isChecked, params string[] paths);

        void Reset();
    }
}
