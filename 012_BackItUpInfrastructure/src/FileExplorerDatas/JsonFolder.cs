/*
 * One folder of the file-browser JSON: a name plus its file entries, with ToString returning the
 * name for display.
 */
using System.Collections.Generic;

namespace BackItUp.Infrastructure.FileExplorerDatas
{
    public class JsonFolder
    {
        public string Name;
        public override string ToString()
        {
            return Name;
        }
        public IList<JsonFile> Items = new List<JsonFile>();
    }
}
