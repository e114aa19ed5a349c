/*
 * A node filter that rejects nodes whose SpecialPlace is in the given list; an empty list lets
 * every node through.
 */
using System.Collections.Generic;
using Ellemex.Framework.Toolkit.ShellLib;

namespace Ellemex.Framework.Toolkit.TreeProvider
{
    class SpecialPlaceFilter : INodeFilter
    {
        private readonly List<SpecialPlace> places = new List<SpecialPlace>();

        /// <summary>
        /// Stores the caller's list itself, replacing the empty initial list, so later changes to
        /// that list change what this filter allows; Clone copies the entries instead.
        /// </summary>
        public SpecialPlaceFilter(List<SpecialPlace> places)
        {
            this.places = places;
        }

        #region INodeFilter Members

        public bool Allow(INodeInfo node)
        {
            if (places.Count == 0)
            {
                return true;
            }
            SpecialPlace NodePlace = node.SpecialPlace;
            return places.FindIndex(CurPlace => CurPlace == NodePlace) == -1;
        }

        public INodeFilter Clone()
        {
            List<SpecialPlace> newPlaces = new List<SpecialPlace>();
            foreach (var iter in places)
            {
                newPlaces.Add(iter);
            }
            return new SpecialPlaceFilter(newPlaces);
        }

        #endregion
    }
}
