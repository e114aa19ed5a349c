// Stand-in for the BurnAPI COM library: a recorder.
using System;

namespace BurnAPILib
{
    public interface IOpticalDevice
    {
    }
}
