using System;

namespace Ellemex.Framework.Toolkit.TreeProvider
{
    /// <summary>
    /// Provides the functionality to get data for a tree structure
    /// </summary>
    internal interface IProvider
    {
        /// <summary>
        /// Scans the children of a node and reports them to the scan context.
        /// </summary>
        /// <param name="node">The node, which nodes shall be scanned</param>
        void Scan(INodeInfo node, IFolderScanContext scanContext);

        /// <summary>
        /// The data of the root node
        /// </summary>
        INodeInfo Root { get; }

        /// <summary>
        /// Creates a node info object from a uri
        /// </summary>
        /// <param name="uri">The uri</param>
        /// <returns>the node info</returns>
        INodeInfo CreateNodeInfo(Uri uri);
    }
}
