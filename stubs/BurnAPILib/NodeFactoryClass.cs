// Stand-in for the BurnAPI COM library: reads a folder tree into compilation nodes.
using System;

namespace BurnAPILib
{
    public class NodeFactoryClass
    {
    }
}
