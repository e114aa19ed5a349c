using System;
using System.Collections.Generic;
using SelleVan.Common;

namespace SelleVan.Editing
{
    /// <summary>
    /// Packs a project with its files. Files marked while packing are left out of the media
    /// library the project saves.
    /// </summary>
    public class PackageManager : SingletonObject<PackageManager>
    {
        private readonly HashSet<string> _removedFromLibrary = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Set while the packed project is being saved.
        /// </summary>
        public bool IsPackaging { get; set; }

        /// <summary>
        /// The files being packed: each original is replaced by its copy in the package, so the
        /// originals are marked.
        /// </summary>
        public void Init(IEnumerable<UsingFilesInfo> files)
        {
            lock (_removedFromLibrary)
            {
                _removedFromLibrary.Clear();
                foreach (var file in files)
                {
                    if (file != null && !string.IsNullOrEmpty(file.OriFilePath))
                        _removedFromLibrary.Add(file.OriFilePath);
                }
            }
        }

        public void Clear()
        {
            lock (_removedFromLibrary)
            {
                _removedFromLibrary.Clear();
            }
        }

        public bool IsNeedRemoveFromMediaLibrary(string fullName)
        {
            lock (_removedFromLibrary)
            {
                return fullName != null && _removedFromLibrary.Contains(fullName);
            }
        }
    }
}
