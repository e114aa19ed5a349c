// Stand-in for the engine's target enumerator (coclass EnumD2DTarget): hands out the listed
// targets one by one, then null.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using D2DCOM;

namespace D2DCOMEngine
{
    [ComVisible(true)]
    [Guid("E4DBF9E7-FC01-47BA-88C6-D34809A18F62")]
    [ClassInterface(ClassInterfaceType.None)]
    public class EnumD2DTargetEngine : EnumD2DTarget
    {
        private readonly List<D2DTarget> _targets;
        private int _next;

        internal EnumD2DTargetEngine(List<D2DTarget> targets)
        {
            _targets = targets;
        }

        public void Clone(out EnumD2DTarget ppenum)
        {
            ppenum = new EnumD2DTargetEngine(_targets) { _next = _next };
        }

        public void NextOne(out D2DTarget rgelt)
        {
            rgelt = _next < _targets.Count ? _targets[_next++] : null;
        }

        public void Reset()
        {
            _next = 0;
        }

        public void Skip(uint celt)
        {
            _next += (int)celt;
        }
    }
}
