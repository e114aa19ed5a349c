// Stand-in for the BurnAPI COM library: a DVD-Video compilation.
using System;

namespace BurnAPILib
{
    public class DVDVideoCompilation
    {
    }
}
