/*
 * A node filter that rejects any node with one of the excluded attribute bits set; an exclusion
 * mask of zero lets every node through, and Clone copies the mask.
 */
using Ellemex.Framework.Toolkit.ShellLib;

namespace Ellemex.Framework.Toolkit.TreeProvider
{
    class AttribFilter : INodeFilter
    {
        private readonly NodeAttributes attribsToExclude;

        public AttribFilter(NodeAttributes exclude)
        {
            attribsToExclude = exclude;
        }

        #region INodeFilter Members

        public bool Allow(INodeInfo node)
        {
            return (node.Attrib & attribsToExclude) == 0;
        }

        public INodeFilter Clone()
        {
            return new AttribFilter(attribsToExclude);
        }
        #endregion
    }
}
