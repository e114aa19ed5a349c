// Stand-in for GracenoteLib.NListBSTR / NListBSTRClass of the Gracenote CD-information library (COM
// interop): a list of strings (a disc's or track's genres).
namespace GracenoteLib
{
    using System.Collections.Generic;

    public interface NListBSTR
    {
        uint Count { get; }

        string this[uint index] { get; }

        void Add(string value);
    }

    public class NListBSTRClass : NListBSTR
    {
        private readonly List<string> items = new List<string>();

        public uint Count
        {
            get { return (uint)this.items.Count; }
        }

        public string this[uint index]
        {
            get { return this.items[(int)index]; }
        }

        public void Add(string value)
        {
            this.items.Add(value);
        }
    }
}
