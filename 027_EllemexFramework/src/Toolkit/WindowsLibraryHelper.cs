using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.WindowsAPICodePack.Shell;

namespace Ellemex.Framework.Toolkit
{
    /// <summary>
    /// The user's Windows libraries (Windows 7 and later), read from the library description files
    /// in the user's Libraries folder.
    /// </summary>
    public static class WindowsLibraryHelper
    {
        /// <summary>
        /// True on Windows 7 (NT 6.1) and later.
        /// </summary>
        public static bool AreLibrariesSupported
        {
            get
            {
                var os = Environment.OSVersion;
                return os.Platform == PlatformID.Win32NT && os.Version >= new Version(6, 1);
            }
        }

        /// <summary>
        /// Every library of the user; a description that can't be read is skipped.
        /// </summary>
        public static IEnumerable<ShellLibrary> ShellLibraries
        {
            get
            {
                var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft", "Windows", "Libraries");
                if (!Directory.Exists(folder))
                {
                    yield break;
                }

                foreach (var file in Directory.GetFiles(folder, "*.library-ms"))
                {
                    ShellLibrary library = null;
                    try
                    {
                        library = ShellLibrary.Load(file);
                    }
                    catch (Exception exception)
                    {
                        if (!(exception is IOException || exception is UnauthorizedAccessException || exception is System.Xml.XmlException))
                        {
                            throw;
                        }
                    }

                    if (library != null)
                    {
                        yield return library;
                    }
                }
            }
        }
    }
}
