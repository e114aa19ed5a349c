using System.Collections.Generic;
using System.Linq;

namespace Ellemex.Framework.Toolkit.TreeProvider
{
    /// <summary>
    /// An abstraction for filtering implicit tree nodes.
    /// </summary>
    internal class AttribFilter : INodeFilter
    {
        private readonly NodeAttributes attribsToExclude;

        /// <summary>
        /// Create a new attribute filter.
        /// </summary>
        /// <param name="exclude">The attributes to exclude in this filter.
        /// Only implicit nodes having none of these attributes will come through.
        /// </param>
        public AttribFilter(NodeAttributes exclude)
        {
            attribsToExclude = exclude;
        }

        public bool Allow(INodeInfo node)
        {
            // A node passes only if it has none of the excluded flags. An exclude value of 0 lets
            // every node through.
            return ((node.Attrib & attribsToExclude) == 0);
        }

        public INodeFilter Clone()
        {
            return new AttribFilter(attribsToExclude);
        }
    }

    /// <summary>
    /// This filter implements a composite filter consisting of <see cref="AttribFilter"/>s.
    /// </summary>
    internal class CompositeAttributeFilter : INodeFilter
    {
        private List<INodeFilter> filters = new List<INodeFilter>();

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeAttributeFilter"/> class.
        /// </summary>
        /// <param name="filters">The filters.</param>
        public CompositeAttributeFilter(params INodeFilter[] filters)
        {
            this.filters.AddRange(filters);
        }

        /// <summary>
        /// This adds to the left operand's list and returns that same instance, so "a + f" changes
        /// a. A null filter is rejected.
        /// </summary>
        public static CompositeAttributeFilter operator +(CompositeAttributeFilter fff, INodeFilter filter)
        {
            if (filter == null) throw new System.NullReferenceException();
            if (fff.filters == null) fff.filters = new List<INodeFilter>();

            fff.filters.Add(filter);

            return fff;
        }

        public bool Allow(INodeInfo node)
        {
            // With no filters, All returns true and every node passes.
            return filters.All(filter => filter.Allow(node));
        }

        public INodeFilter Clone()
        {
            CompositeAttributeFilter copy = new CompositeAttributeFilter();
            // Each child is cloned too, so the copy shares no filter instances with this one.
            return filters.Aggregate(copy, (current, filter) => current + filter.Clone());
        }
    }

    internal class SpecialPlaceFilter : INodeFilter
    {
 
        private readonly List<SpecialPlace> places = new List<SpecialPlace>();

        public SpecialPlaceFilter(List<SpecialPlace> places)
        {
            // The caller's list is stored, not copied, so later changes to that list change this
            // filter. Clone makes a separate list.
            this.places = places;
		}

		#region INodeFilter Members

		public bool Allow(INodeInfo node)
		{
            SpecialPlace NodePlace;
            // An empty list excludes nothing. Otherwise a node is rejected when its SpecialPlace
            // is in the list.
            if (places.Count == 0) return true;
            NodePlace = node.SpecialPlace;
            return places.FindIndex(CurPlace => NodePlace == CurPlace) == -1;
		}

        public INodeFilter Clone()
        {
            List<SpecialPlace> origList = new List<SpecialPlace>();
            foreach (SpecialPlace place in places) origList.Add(place);
            return new SpecialPlaceFilter(origList);
        }

		#endregion
    }   
}
