// Stand-in for one title of a disc as the engine reads it: a name and the files that hold it.
using System.Collections.Generic;

namespace D2DCOMEngine
{
    internal class SourceTitle
    {
        public SourceTitle(string name, List<string> files)
        {
            Name = name;
            Files = files;
        }

        public string Name { get; private set; }

        public List<string> Files { get; private set; }
    }
}
