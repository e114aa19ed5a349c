// Stand-in for the BurnAPI COM library: a running burn.
using System;

namespace BurnAPILib
{
    public interface IBurnProgress
    {
    }
}
