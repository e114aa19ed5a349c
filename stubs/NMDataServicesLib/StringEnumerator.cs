// Stand-in helper of NMDataServicesLib: the string enumerator that the engine hands out.
using System.Collections.Generic;
using NMCoFoundationLib;

namespace NMDataServicesLib
{
    internal sealed class StringEnumerator : INMCFStringEnumerator
    {
        private readonly IEnumerator<string> items;

        public StringEnumerator(IEnumerable<string> items)
        {
            this.items = items.GetEnumerator();
        }

        public bool MoveNext()
        {
            return items.MoveNext();
        }

        public string GetCurrent()
        {
            return items.Current;
        }
    }
}
