namespace Elnolin.Sdk.Burning.BurnApi.Model
{
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// A folder of a data compilation; its size is the total of its files.
    /// </summary>
    internal class VXSFolderNode : IVXSFolderNode
    {
        private readonly ObservableCollection<IVXSNode> subNodes = new ObservableCollection<IVXSNode>();

        public VXSFolderNode(string name, string sourcePath)
        {
            Name = name;
            SourcePath = sourcePath;
        }

        public string Name { get; private set; }

        public string SourcePath { get; private set; }

        public long Size
        {
            get { return subNodes.Sum(node => node.Size); }
        }

        public ObservableCollection<IVXSNode> SubNodes
        {
            get { return subNodes; }
        }
    }
}
