using NorveBex.Util;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;

namespace NorveBex.ViewModel
{
    /// <summary>
    /// Keeps a comma-separated list and a count of the drive letters from C to Z that no mounted
    /// drive uses. Both are recomputed on construction and on every change to the supplied port
    /// collection. The collection's items are never read; its change events only trigger a fresh
    /// scan of the drives.
    /// </summary>
    internal class AvailableDriveLetterViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        private readonly ObservableCollection<PortViewModel> _collection;
        private string _availableDriveLetters;
        private int _availableDriveLettersCount;

        public AvailableDriveLetterViewModel(ObservableCollection<PortViewModel> collection)
        {
            _collection = collection ?? throw new ArgumentNullException("collection");
            _collection.CollectionChanged += Collection_CollectionChanged;
            this.UpdateFreePorts();
        }

        public string AvailableDriveLetters
        {
            get { return _availableDriveLetters; }
            set { Set(ref _availableDriveLetters, value); }
        }

        public int AvailableDriveLettersCount
        {
            get { return _availableDriveLettersCount; }
            set { Set(ref _availableDriveLettersCount, value); }
        }

        private void Collection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.UpdateFreePorts();
        }

        private void UpdateFreePorts()
        {
            // Takes the lowercased first character of each drive's root name, e.g. "D:\" becomes
            // "d".
            var usedPorts = DriveInfo.GetDrives().Select(i => i.Name.ToLowerInvariant().Substring(0, 1));
            // Codes 99 through 122 are the characters c to z, so A and B are never offered.
            var c1 = Enumerable.Range(0, 24).Select(i => (char)(i + 99));
            var c2 = c1.Select(i => i.ToString().ToLowerInvariant());

            // Except also drops duplicates. With drives C and D mounted, the result is E through
            // Z, a count of 22, joined as "E,F,G" and so on up to "Z".
            var lc = c2.Except(usedPorts).Select(i=>i.ToUpperInvariant()).ToList();
            AvailableDriveLettersCount = lc.Count;

            AvailableDriveLetters = string.Join(",", lc);
        }

    }
}
