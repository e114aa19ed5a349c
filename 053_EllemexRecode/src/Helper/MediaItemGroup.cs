using System;
using System.Collections.Generic;
using System.Linq;
using Ellemex.Recode.CommonContracts;

namespace Ellemex.Recode.Helper
{
    /// <summary>
    /// Items shown as one row of a stream list: enabled when all of them are; enabling or
    /// disabling the group does it for every item.
    /// </summary>
    public class MediaItemGroup
    {
        public MediaItemGroup(string name, IEnumerable<IItem> items)
        {
            Name = name;
            Items = items.ToList();
        }

        public string Name { get; private set; }

        public IList<IItem> Items { get; private set; }

        public bool Enabled
        {
            get { return Items.Count > 0 && Items.All(i => i.Enabled); }
            set
            {
                foreach (var item in Items)
                {
                    item.Enabled = value;
                }
            }
        }
    }
}
