/*
 * Holds one node of a file tree: a full name, a FileType, a Directory entry of the same type and
 * child entries.
 */
using System.Collections.Generic;

namespace BackItUp.Modules.Home.SmartPhone
{
    public class FileInformation
    {
        public string FullName { get; set; }

        public FileInformation Directory { get; set; }

        public FileType FileType { get; set; }

        public List<FileInformation> ChildrenFileInfos { get; set; }
    }
}
