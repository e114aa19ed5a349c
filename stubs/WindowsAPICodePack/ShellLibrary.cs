// Stand-in for Microsoft.WindowsAPICodePack.Shell.ShellLibrary of the Windows API Code Pack: a Windows library
// read from its description file (*.library-ms, XML): its folder type and the folders it includes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.WindowsAPICodePack.Shell
{
    public class ShellLibrary : IEnumerable<ShellFileSystemFolder>
    {
        // The shell's folder type ids (FOLDERTYPEID_*) that a library description names.
        private static readonly Dictionary<Guid, LibraryFolderType> FolderTypes = new Dictionary<Guid, LibraryFolderType>
        {
            { new Guid("5c4f28b5-f869-4e84-8e60-f11db97c5cc7"), LibraryFolderType.Generic },
            { new Guid("7d49d726-3c21-4f05-99aa-fdc2c9474656"), LibraryFolderType.Documents },
            { new Guid("94d6ddcc-4a68-4175-a374-bd584a510b78"), LibraryFolderType.Music },
            { new Guid("b3690e58-e961-423b-b687-386ebfd83239"), LibraryFolderType.Pictures },
            { new Guid("5fa96407-7e77-483c-ac93-691d05850de8"), LibraryFolderType.Videos },
        };

        private readonly XDocument description;

        private ShellLibrary(string path, XDocument description)
        {
            Path = path;
            Name = System.IO.Path.GetFileNameWithoutExtension(path);
            this.description = description;
        }

        public string Name { get; private set; }

        public string Path { get; private set; }

        /// <summary>
        /// The folder type the library names; ArgumentOutOfRangeException when it names none or an
        /// unknown one.
        /// </summary>
        public LibraryFolderType LibraryType
        {
            get
            {
                var element = description.Descendants().FirstOrDefault(e => e.Name.LocalName == "folderType");
                Guid id;
                LibraryFolderType type;
                if (element == null || !Guid.TryParse(element.Value.Trim(), out id) || !FolderTypes.TryGetValue(id, out type))
                {
                    throw new ArgumentOutOfRangeException("LibraryType");
                }

                return type;
            }
        }

        /// <summary>
        /// Reads a library description file; throws when it is missing or no XML.
        /// </summary>
        public static ShellLibrary Load(string libraryPath)
        {
            return new ShellLibrary(libraryPath, XDocument.Load(libraryPath));
        }

        public IEnumerator<ShellFileSystemFolder> GetEnumerator()
        {
            return description.Descendants()
                .Where(e => e.Name.LocalName == "simpleLocation")
                .SelectMany(e => e.Elements().Where(u => u.Name.LocalName == "url"))
                .Select(u => new ShellFileSystemFolder(Environment.ExpandEnvironmentVariables(u.Value.Trim())))
                .ToList()
                .GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
