/*
 * Common data for a stored item: its ids, name, and creation and modification times.
 */
using System;

namespace Elnolin.Sdk.Helper.BackItUp
{
    public class Entry
    {
        public string Id { get; set; }
        public string LinkId { get; set; }
        public string ParentId{ get; set; }
        public string Name { get; set; }
        public DateTime Creation { get; set; }
        public DateTime Modification { get; set; }
    }
}
