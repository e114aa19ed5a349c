// Stand-in for the engine's target container (coclass D2DTargetContainer): the targets of one
// transfer to several devices.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using D2DCOM;

namespace D2DCOMEngine
{
    [ComVisible(true)]
    [Guid("030819E3-0968-4E88-9968-E6D9419E831D")]
    [ClassInterface(ClassInterfaceType.None)]
    public class D2DTargetContainerEngine : D2DTargetContainer
    {
        internal readonly List<D2DTarget> Targets = new List<D2DTarget>();

        public void Store(D2DTarget target)
        {
            Targets.Add(target);
        }
    }
}
