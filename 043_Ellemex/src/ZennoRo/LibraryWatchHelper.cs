/*
 * Polls the shell every two seconds on a background thread. It raises ShellChanged when the items
 * under one fixed shell item, or the paths inside any of those items, differ from the previous
 * snapshot. Start launches the loop only if a handler is attached, and Stop sets a flag the loop
 * checks before each pass. The first pass just records snapshots; later passes compare against
 * them and update them. Handlers run on the polling thread, not on the caller's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ZennoRo
{
    public class LibraryWatchHelper
    {
        /// <summary>
        /// Parsing names seen on the previous pass; null until the first successful scan.
        /// </summary>
        IEnumerable<string> _currentShellItems;

        /// <summary>
        /// Maps each item's parsing name to the paths it contained. Keys are fixed at the first
        /// snapshot, so items that appear later are never compared.
        /// </summary>
        Dictionary<string, List<string>> _currentSubShellItems = null;

        bool _isStop = false;

        public event ShellChangedEventhandler ShellChanged;

        public void Start()
        {
            // With no subscriber no thread is started, and handlers added after Start will not
            // start one either.
            if (ShellChanged == null)
                return;

            new Thread(Scan) { IsBackground = true, Name = "library watch  " }.Start();
        }

        public void Stop()
        {
            // The loop sees the flag only at the top of an iteration, so it can finish a scan and
            // sleep up to two seconds before exiting.
            _isStop = true;
        }

        void Scan()
        {
            while (true)
            {
                if (_isStop)
                    break;
                try
                {
                    using (var sourceSell = new Shell.DataSourceShell())
                    {
                        var libraryLogo = sourceSell.GetSubItems().FirstOrDefault(o => o.ParsingName == "::{031E4825-7B94-4DC3-B131-E946B44C8DD5}");

                        if (libraryLogo != null)
                        {
                            var subSymbleLibraryShells = libraryLogo.GetSubItems();
                            var tempShellItems = subSymbleLibraryShells.Select(o => o.ParsingName);
                            if (_currentShellItems == null)
                            {
                                _currentShellItems = tempShellItems;
                            }
                            else
                            {
                                // Except is checked in both directions so removals and additions
                                // are each detected; when both conditions hold, ShellChanged fires
                                // twice.
                                if (_currentShellItems.Except(tempShellItems).IsNotNull())
                                {
                                    ShellChanged(libraryLogo.ParsingName);
                                }

                                if (tempShellItems.Except(_currentShellItems).IsNotNull())
                                {
                                    ShellChanged(libraryLogo.ParsingName);
                                }
                                _currentShellItems = tempShellItems;
                            }

                            if (_currentSubShellItems == null)
                            {
                                Dictionary<string, List<string>> tempDict = new Dictionary<string, List<string>>();
                                foreach (var sbuShellLibrary in subSymbleLibraryShells)
                                {
                                    var tempSubLibraryShellItems = sbuShellLibrary.GetSubItems().Select(o => o.Path).ToList();
                                    tempDict.Add(sbuShellLibrary.ParsingName, tempSubLibraryShellItems);
                                }
                                _currentSubShellItems = tempDict;
                            }

                            else
                            {
                                foreach (var sbuShellLibrary in subSymbleLibraryShells)
                                {
                                    var tempSubLibraryShellItems = sbuShellLibrary.GetSubItems().Select(o => o.Path).ToList();

                                    if (_currentSubShellItems.Keys.Contains(sbuShellLibrary.ParsingName))
                                    {
                                        List<string> oldSubShellItems = _currentSubShellItems[sbuShellLibrary.ParsingName];
                                        // The stored list is replaced only when a change is found;
                                        // otherwise the old snapshot stays as the baseline.
                                        if (oldSubShellItems.Except(tempSubLibraryShellItems).IsNotNull() ||
                                        tempSubLibraryShellItems.Except(oldSubShellItems).IsNotNull())
                                        {
                                            ShellChanged(sbuShellLibrary.ParsingName);
                                            _currentSubShellItems[sbuShellLibrary.ParsingName] = tempSubLibraryShellItems;
                                        }
                                    }
                                }
                            }
                            foreach (var shell in subSymbleLibraryShells)
                            {
                                if (shell != null)
                                    shell.Dispose();
                            }
                        }

                        if (libraryLogo != null)
                            libraryLogo.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is logged and the loop keeps polling after the usual delay.
                    LogHelper.Log(ex);
                }
                Thread.Sleep(2000);
            }
        }

    }

}
