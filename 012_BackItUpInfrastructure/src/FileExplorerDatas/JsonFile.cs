/*
 * Describes one file entry of the file-browser JSON: its timestamps, size and raw attribute flags.
 */
using System;

namespace BackItUp.Infrastructure.FileExplorerDatas
{
    public class JsonFile
    {
        public string Name;
        public DateTime Create;
        public DateTime LastA;
        public DateTime LastW;
        public long Size;
        public int Attr;
        public bool IsFolder => CheckIsFolder(Attr);

        /// <summary>
        /// 0x10 is the Windows directory attribute bit. For example, Attr 0x30 gives true and 0x20
        /// gives false.
        /// </summary>
        public static bool CheckIsFolder(int Attr) => ((0x10 & Attr) == 0x10);

        public override string ToString()
        {
            return Name;
        }
    }
}
