// Stand-in for the BurnAPI COM library: a folder tree being read into nodes.
using System;

namespace BurnAPILib
{
    public interface IDataImport
    {
        /// <summary>Waits up to the given milliseconds; true once the tree is read.</summary>
        bool WaitForThreadEnd(uint milliseconds);
        /// <summary>The node of the folder read; null until the tree is read.</summary>
        INode RootNode { get; }
    }
}
