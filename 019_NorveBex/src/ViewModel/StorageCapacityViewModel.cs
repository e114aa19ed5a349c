/*
 * Shows a byte count scaled to the largest 1024-based unit, formatted with the format string given
 * at construction.
 */
using GalaSoft.MvvmLight;
using System;
using System.Collections.Generic;

namespace NorveBex.ViewModel
{
    public class StorageCapacityViewModel : ViewModelBase
    {
        #region data member

        private long _sizeInBytes;

        private readonly string _formatString;

        private static Dictionary<int, string> Units = new Dictionary<int, string>
        {
            {0, "Byte" },
            { 1, "KB"},
            { 2, "MB"},
            { 3, "GB"},
            { 4, "TB"}
        };
        #endregion

        #region property

        public long SizeInBytes
        {
            get => _sizeInBytes;
            set
            {
                // Negative values are ignored and the old size stays; only Capacity is announced
                // as changed.
                if (value >= 0)
                {
                    _sizeInBytes = value;
                    RaisePropertyChanged(nameof(Capacity));
                }
            }
        }

        /// <summary>
        /// Zero shows as a bare formatted number with no unit, e.g. "0.0000" for F4.
        /// </summary>
        public string Capacity => _sizeInBytes > 0 ? AddPrefix(_sizeInBytes) : 0D.ToString(_formatString);

        #endregion

        public StorageCapacityViewModel(string formatString)
        {
            _formatString = formatString;
        }

        string AddPrefix(long size)
        {
            // The unit is the floor of log base 1024: 1536 bytes gives 1, so KB, and 1536 / 1024
            // shows "1.5000 KB" with F4.
            int magnitude = (int)Math.Log(size, 1024);
            string prefix = Units[magnitude];
            return (size / Math.Pow(1024, magnitude)).ToString(_formatString) + " " + prefix;
        }
    }
}
