// Stand-in for the BurnAPI COM library: a file or folder read from the disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BurnAPILib
{
    internal class Node : INode
    {
        public string Name { get; set; }
        public string SourcePath { get; set; }
        public bool IsFolder { get; set; }
        public long Size { get; set; }
        public IList<INode> Children { get; set; }
    }

    internal static class NodeReader
    {
        /// <summary>The node of a file or of a folder with everything under it; null when path names neither.</summary>
        internal static INode Read(string path)
        {
            if (File.Exists(path))
            {
                return new Node { Name = Path.GetFileName(path), SourcePath = path, Size = new FileInfo(path).Length, Children = new List<INode>() };
            }
            if (!Directory.Exists(path))
            {
                return null;
            }
            var children = Directory.EnumerateFileSystemEntries(path).OrderBy(p => p, StringComparer.OrdinalIgnoreCase).Select(Read).Where(n => n != null).ToList();
            return new Node { Name = new DirectoryInfo(path).Name, SourcePath = path, IsFolder = true, Children = children };
        }
    }
}
