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

        public bool IsNeedRemoveFromMediaLibrary(string fullName)
        {
            lock (_removedFromLibrary)
            {
                return fullName != null && _removedFromLibrary.Contains(fullName);
            }
        }
    }
}
