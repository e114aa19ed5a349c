namespace Ellemex.Framework.Toolkit.TreeProvider
{
    /// <summary>
    /// Passed to providers during a scan; providers should poll CancellationPending and stop adding
    /// nodes once it is set.
    /// </summary>
    interface IFolderScanContext
    {
        /// <summary>
        /// Adds a child node to the node contained in the scan context
        /// </summary>
        /// <param name="node">The node that shall be added</param>
        /// <returns>true if the node was added</returns>
        bool AddNode(INodeInfo node);

        /// <summary>
        /// Adds a child node to the node contained in the scan context
        /// The node will not be filtered, pleae use with caution!
        /// </summary>
        void AddNodeWithoutFiltering(INodeInfo node);

        /// <summary>
        /// The scan context's filter
        /// </summary>
        INodeFilter Filter { get; }

        /// <summary>
        /// Gives clients the possibility to cancel a scan
        /// </summary>
        bool CancellationPending { get; }
    }
}
