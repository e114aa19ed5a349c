using System.Runtime.InteropServices;

namespace NorveBex.Util
{
    /// <summary>
    /// The COFF file header of a PE file (winnt.h IMAGE_FILE_HEADER).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct _IMAGE_FILE_HEADER
    {
        public ushort Machine;
        public ushort NumberOfSections;
        public uint TimeDateStamp;
        public uint PointerToSymbolTable;
        public uint NumberOfSymbols;
        public ushort SizeOfOptionalHeader;
        public ushort Characteristics;
    }
}
