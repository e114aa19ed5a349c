using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ellemex.FileScannerLib;
using Ellemex.Framework.MediaLibrary;
using Ellemex.Framework.MediaLibrary.FolderManagement;
using Ellemex.MediaHome.Services;
using Ellemex.MediaLibrary;
using Elnolin.Sdk;
using Elnolin.Sdk.ViewModels;

namespace Elnolin.Helper
{
    /// <summary>
    /// Hands the hub's command line on: first to the PreProcess handlers, then to the plug-ins in their order, until one
    /// takes it. Also finds the files that a command line (or an imported playlist) names, in the library or outside it.
    /// </summary>
    public static class ArgumentProcessor
    {
        public static event EventHandler<ProcessCommandLineEventArgs> PreProcess;

        /// <summary>
        /// Splits the command line into arguments and switches ("/name" or "-name", with an optional ":value") and
        /// returns whether a handler or a plug-in took it.
        /// </summary>
        public static bool Process(ReadOnlyCollection<string> commandLine, IEnumerable<IPlugin> plugins)
        {
            var arguments = new List<string>();
            var switches = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var item in commandLine)
            {
                if (item.Length > 1 && (item[0] == '/' || item[0] == '-'))
                {
                    var separator = item.IndexOf(':');
                    if (separator > 1)
                    {
                        switches[item.Substring(1, separator - 1)] = item.Substring(separator + 1);
                    }
                    else
                    {
                        switches[item.Substring(1)] = string.Empty;
                    }
                }
                else
                {
                    arguments.Add(item);
                }
            }

            var readOnlyArguments = new ReadOnlyCollection<string>(arguments);
            var e = new ProcessCommandLineEventArgs(readOnlyArguments, switches);
            PreProcess?.Invoke(null, e);
            if (e.Handled)
            {
                return e.Result;
            }

            return plugins.Any(plugin => plugin.OnProcessArguments(readOnlyArguments, switches));
        }

        /// <summary>
        /// The library's files of the given media kind in a library folder.
        /// </summary>
        public static IEnumerable<IUIMediaItem> GetLibraryFiles(MediaLibrary mediaLibrary, Folder folder, string mediaKind)
        {
            var folderKey = folder.PKFolder;
            return mediaLibrary.Entities.File
                .Where(file => file.FKFolder == folderKey && file.MediaKindString == mediaKind)
                .ToList()
                .Select(file => new LibraryItemViewModel(file))
                .ToList();
        }

        /// <summary>
        /// An item for a file that is not in the library, read from the file itself.
        /// </summary>
        public static IUIMediaItem GetSingleNonLibraryFile(string path, List<IndexedFolder> includeIndexedFolders, FileScannerSettings fileScannerSettings)
        {
            return new GenericMediaItem(path, true);
        }
    }
}
