// Stand-in for the BurnAPI COM library: finds recorders.
using System;

namespace BurnAPILib
{
    public class OpticalDeviceEnumeratorClass
    {
    }
}
