// Stand-in for GracenoteLib.NListUnknown / NListUnknownClass of the Gracenote CD-information library
// (COM interop): a list of objects (a disc's tracks).
namespace GracenoteLib
{
    using System.Collections.Generic;

    public interface NListUnknown
    {
        uint Count { get; }

        object this[uint index] { get; }

        void Add(object value);
    }

    public class NListUnknownClass : NListUnknown
    {
        private readonly List<object> items = new List<object>();

        public uint Count
        {
            get { return (uint)this.items.Count; }
        }

        public object this[uint index]
        {
            get { return this.items[(int)index]; }
        }

        public void Add(object value)
        {
            this.items.Add(value);
        }
    }
}
