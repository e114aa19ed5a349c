/*
 * Combines node filters so that a node passes only if every child filter allows it; with no
 * children, every node passes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.Toolkit.TreeProvider
{
    class CompositeAttributeFilter : INodeFilter
    {
        private List<INodeFilter> filters = new List<INodeFilter>();

        #region Constructor

        public CompositeAttributeFilter(params INodeFilter[] filters)
        {
            this.filters.AddRange(filters);
        }

        /// <summary>
        /// Adds the filter to the left operand and returns that same object, so a + f changes a
        /// rather than making a new filter; a null filter throws NullReferenceException.
        /// </summary>
        public static CompositeAttributeFilter operator +(CompositeAttributeFilter fff, INodeFilter filter)
        {
            if (filter == null)
            {
                throw new NullReferenceException();
            }
            if (fff.filters == null)
            {
                fff.filters = new List<INodeFilter>();
            }
            fff.filters.Add(filter);
            return fff;
        } 
        #endregion

        #region INodeFilter Members

        public bool Allow(INodeInfo node)
        {
            return filters.All(filter => filter.Allow(node));
        }

        public INodeFilter Clone()
        {
            CompositeAttributeFilter newFilter = new CompositeAttributeFilter();
            // Each child filter is cloned, so the copy shares no filter objects with the original.
            return filters.Aggregate(newFilter, (current, filter) => current + filter.Clone());
        }

        #endregion
    }
}
