// Stand-in for NAE.AESetClass of the maker's authoring engine (COM interop): a set held in memory.
using System;
using System.Collections.Generic;

namespace NAE
{
    public class AESetClass : IAETitleSet, IAEMenuSet, IAETransitionSet
    {
        private readonly List<object> items = new List<object>();

        public uint ItemsCount
        {
            get { return (uint)items.Count; }
        }

        public object GetItem(uint index)
        {
            return items[(int)index];
        }

        public void AddItem(uint index, object item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            items.Insert((int)Math.Min(index, (uint)items.Count), item);
        }
    }
}
