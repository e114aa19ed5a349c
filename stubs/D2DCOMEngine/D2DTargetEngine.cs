// Stand-in for the engine's target (coclass D2DTarget): a device is a folder that the titles are
// copied into.
using System;
using System.Runtime.InteropServices;
using D2DCOM;

namespace D2DCOMEngine
{
    [ComVisible(true)]
    [Guid("4DBA54DC-BBCA-49D0-84D0-45ACC73CDB8A")]
    [ClassInterface(ClassInterfaceType.None)]
    public class D2DTargetEngine : D2DTarget
    {
        internal D2DTargetEngine(string displayName, string path, TargetType type)
        {
            DisplayName = displayName;
            Path = path;
            Type = type;
        }

        internal string DisplayName { get; private set; }

        internal string Path { get; private set; }

        internal TargetType Type { get; private set; }

        public void GetIconData(byte[] pIconData, ref uint pByteCount)
        {
            // No icon.
            pByteCount = 0;
        }

        public bool Browse(int parent, BrowseOptions options)
        {
            throw new NotSupportedException();
        }

        public bool ReleaseItem()
        {
            return true;
        }

        public override string ToString()
        {
            return DisplayName;
        }
    }
}
