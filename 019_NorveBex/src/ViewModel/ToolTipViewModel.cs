/*
 * Turns a map of files to checksum strings into a collection of rows. Each row shows the file
 * name, its checksum and its size through a StorageCapacityViewModel. ShowToolTip is true only
 * when the map is present but empty.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace NorveBex.ViewModel
{
    public class ToolTipViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private bool _showToolTip;

        public ObservableCollection<CheckSumViewModel> CheckSums { get; }

        public bool ShowToolTip
        {
            get { return _showToolTip; }
            set { Set(ref _showToolTip, value); }
        }

        public ToolTipViewModel(Dictionary<System.IO.FileInfo, string> dict)
        {
            // With a null map, CheckSums stays null and ShowToolTip stays false.
            if (dict != null)
            {
                CheckSums = new ObservableCollection<CheckSumViewModel>(dict.Select(i => new CheckSumViewModel(i.Key, i.Value)));
                ShowToolTip = (CheckSums.Count == 0);
            }
        }
    }
    public class CheckSumViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private readonly System.IO.FileInfo _fileInfo;
        private readonly string _checksum;

        public string FileName
        {
            get { return _fileInfo.Name; }
        }
        public string CheckSum
        {
            get { return _checksum; }
        }
        public StorageCapacityViewModel Size { get; } = new StorageCapacityViewModel("F4");

        public CheckSumViewModel(System.IO.FileInfo fileInfo, string checksum)
        {
            _fileInfo = fileInfo;
            _checksum = checksum;

            // The size is read once, here. FileInfo.Length throws if the file does not exist, and
            // a null fileInfo fails on this line.
            Size.SizeInBytes = _fileInfo.Length;
        }
    }
}
