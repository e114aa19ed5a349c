// Stand-in for FileExplorer's top node: this computer, whose children are its ready drives.
using System.IO;
using System.Linq;

namespace FileExplorer.Model
{
    public class ComputerFolder : FileBase
    {
        public ComputerFolder(string name) : base(name, string.Empty, true, null)
        {
        }

        protected override FileBase[] LoadChildren()
        {
            return DriveInfo.GetDrives()
                .Where(d => d.IsReady)
                .Select(d => new FileBase(d.Name, d.RootDirectory.FullName, true, this))
                .ToArray();
        }
    }
}
