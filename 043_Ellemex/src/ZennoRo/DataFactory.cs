using System.Linq;
using ZennoRo.Model;

namespace ZennoRo
{
    /// <summary>
    /// Makes the tree's folder entries from explorer nodes.
    /// </summary>
    public static class DataFactory
    {
        /// <summary>
        /// A folder entry for the node under the parent (null for a root). It takes the parent's
        /// full check, and gets a placeholder child when the node may hold folders, so that the
        /// tree offers to expand it; the children are listed on expanding.
        /// </summary>
        public static FolderInfo GetFolderInfo(FileExplorerData data, FolderInfo parent)
        {
            if (data == null)
            {
                return null;
            }
            var folder = new FolderInfo
            {
                FullPath = data.FullPath,
                DisplayName = string.IsNullOrEmpty(data.DisplayName) ? data.FullPath : data.DisplayName,
                Icon = data.Icon,
                FileExplorerData = data,
                Parent = parent,
                IsChecked = parent != null && parent.IsChecked == true,
                AllFiles = data.AllFiles,
            };
            if (data.IsComputerNodes || data.IsComputer || data.IsNetworkNodes
                || (data.ChildNodes != null && data.ChildNodes.Any())
                || HasFolders(data.FullPath))
            {
                folder.ChildNodes.Add(new FolderInfo { IsPlaceholder = true, Parent = folder });
            }
            return folder;
        }

        private static bool HasFolders(string path)
        {
            if (!CommonProvider.Directory.Exists(path))
            {
                return false;
            }
            try
            {
                return System.IO.Directory.EnumerateDirectories(path).Any();
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
