// Stand-in for the BurnAPI COM library: a file or folder of a compilation.
using System;
using System.Collections.Generic;

namespace BurnAPILib
{
    public interface INode
    {
        string Name { get; }
        /// <summary>Where the file or folder is read from.</summary>
        string SourcePath { get; }
        bool IsFolder { get; }
        /// <summary>The file's length in bytes; 0 for a folder.</summary>
        long Size { get; }
        IList<INode> Children { get; }
    }
}
