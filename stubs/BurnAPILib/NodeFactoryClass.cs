// Stand-in for the BurnAPI COM library: reads a folder tree into compilation nodes.
using System;

namespace BurnAPILib
{
    public class NodeFactoryClass
    {
        /// <summary>Starts reading the tree under path; the result is ready once WaitForThreadEnd returns true.</summary>
        public IDataImport CreateTreeFromPath(string path)
        {
            return new DataImport(path);
        }
    }
}
