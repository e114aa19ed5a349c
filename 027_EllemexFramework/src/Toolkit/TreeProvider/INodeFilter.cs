namespace Ellemex.Framework.Toolkit.TreeProvider
{
    /// <summary>
    /// The interface of a node filter class
    /// </summary>
    public interface INodeFilter
    {
        /// <summary>
        /// Tests if a node is allowed by the filter
        /// </summary>
        /// <param name="node">the node which shall be tested</param>
        /// <returns>true, if the node is allowed by the filter</returns>
        bool Allow(INodeInfo node);

        /// <summary>
        /// Creates a deep copy of the node filter
        /// </summary>
        /// <returns>a copy of itself</returns>
        INodeFilter Clone();
    }
}
